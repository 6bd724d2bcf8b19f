using System;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSStatusBar : NSObject
{
    public const float SquareLength = -2f;
    public const float VariableLength = -1f;

    // Selector for getting the system status bar
    private static readonly Selector _systemStatusBar = new Selector("systemStatusBar");
    // Selector for creating a new status item
    private static readonly Selector _statusItemWithLength = new Selector("statusItemWithLength:");
    // Selector for removing a status item
    private static readonly Selector _removeStatusItem = new Selector("removeStatusItem:");

    // Constructor initializes the NSStatusBar using the given handle
    protected NSStatusBar(IntPtr handle, bool ownsHandle = false) : base(handle, ownsHandle)
    {
        // No additional initialization is required in this constructor
    }

    // Static property to retrieve the shared NSStatusBar instance
    public static NSStatusBar SystemStatusBar
    {
        get
        {
            // Get the address of the system status bar
            var address = ObjCRuntime.objc_msgSend_IntPtr(
                (nint)Classes.NSStatusBar,
                _systemStatusBar
            );

            return new NSStatusBar(address);
        }
    }

    // Create a new status item with the specified length
    public NSStatusItem CreateStatusItem(float length)
    {
        // Send the message to create a status item
        var itemHandle = ObjCRuntime.objc_msgSend_IntPtr_nfloat(
            this.Handle,
            _statusItemWithLength,
            length
        );

        // The wrapper releases its handle, so it holds its own reference
        return new NSStatusItem(
            ObjCRuntime.objc_msgSend_IntPtr(
                itemHandle,
                Selectors.Retain
            )
        );
    }

    // Remove a status item from the status bar
    public void RemoveStatusItem(NSStatusItem item)
    {
        // Check if the item is valid before sending the message
        if (item != null && item.Handle != IntPtr.Zero)
        {
            // Send the message to remove the status item
            ObjCRuntime.objc_msgSend_void(
                this.Handle,
                _removeStatusItem,
                item.Handle
            );
        }
    }
}
