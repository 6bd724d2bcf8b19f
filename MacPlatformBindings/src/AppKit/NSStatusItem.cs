using System;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

// Represents a status item in the macOS menu bar
public class NSStatusItem : NSObject
{
    // Selector for accessing the button property
    private static readonly Selector _button = new Selector("button");
    // Selector for accessing and managing the menu property
    private static readonly Selector _menu = new Selector("menu");
    private static readonly Selector _setMenu = new Selector("setMenu:");
    // Selector for managing visibility properties
    private static readonly Selector _isVisible = new Selector("isVisible");
    private static readonly Selector _setVisible = new Selector("setVisible:");
    // Selector for managing and querying item width properties
    private static readonly Selector _length = new Selector("length");
    private static readonly Selector _setLength = new Selector("setLength:");
    // Selector for accessing and updating the image property
    private static readonly Selector _image = new Selector("image");
    private static readonly Selector _setImage = new Selector("setImage:");
    // Selector for managing highlight state properties
    private static readonly Selector _highlightMode = new Selector("highlightMode");
    private static readonly Selector _setHighlightMode = new Selector("setHighlightMode:");
    // Selector for popping up the status item menu programmatically
    private static readonly Selector _popUpStatusItemMenu = new Selector("popUpStatusItemMenu:");

    // Constructor that initializes the NSStatusItem with the given handle
    public NSStatusItem(IntPtr handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
        // No additional logic needed here
    }

    // Property to get the button associated with the status item
    public NSStatusBarButton? Button
    {
        get
        {
            // Send the message to retrieve the button instance pointer
            if (this.Handle == IntPtr.Zero)
                return null;
            return NSStatusBarButton.Wrap(ObjCRuntime.objc_msgSend_IntPtr(this.Handle, _button), false);
        }
    }

    // Property to get or set the menu associated with the status item
    public NSMenu? Menu
    {
        get
        {
            if (this.Handle == IntPtr.Zero)
                return null;
            return NSMenu.Wrap(ObjCRuntime.objc_msgSend_IntPtr(this.Handle, _menu), false);
        }
        set
        {
            if (this.Handle == IntPtr.Zero)
                return;

            ObjCRuntime.objc_msgSend_void(this.Handle, _setMenu,
                value?.Handle ?? IntPtr.Zero);
        }
    }

    // Property indicating visibility of the status item
    public bool IsVisible
    {
        get
        {
            // Get the visibility state
            if (Handle == IntPtr.Zero)
                return false;
            return ObjCRuntime.objc_msgSend_bool(this.Handle, _isVisible);
        }
        set
        {
            // Set the visibility state
            if (Handle == IntPtr.Zero)
                return;

            ObjCRuntime.objc_msgSend_void_bool(this.Handle, _setVisible, value);
        }
    }

    // Property to get or set the length of the status item
    public float Length
    {
        get
        {
            // Get the current width of the status item
            if (Handle == IntPtr.Zero)
                return 0;
            return (float)ObjCRuntime.objc_msgSend_double(this.Handle, _length);
        }
        set
        {
            // Update the width of the status item
            if (Handle == IntPtr.Zero)
                return;
            ObjCRuntime.objc_msgSend_void_double(this.Handle, _setLength, value);
        }
    }

    // Property to get or set the image associated with the status item
    public NSImage? Image
    {
        get
        {
            // Retrieve the current image for the status item
            if (Handle == IntPtr.Zero)
                return null;

            nint imagePtr = ObjCRuntime.objc_msgSend_IntPtr(this.Handle, _image);
            if (imagePtr != IntPtr.Zero)
            {
                // Wrap the image pointer into an NSImage object
                return NSImage.Wrap(imagePtr, false);
            }

            return null;
        }
        set
        {
            // Set the image for the status item
            if (Handle == IntPtr.Zero)
                return;

            ObjCRuntime.objc_msgSend_void(this.Handle, _setImage,
                value?.Handle ?? IntPtr.Zero);

        }
    }

    // Method to programmatically show the status item's menu
    // Useful for triggering the menu from left-click actions
    public void PopUpStatusItemMenu(NSMenu menu)
    {
        if (Handle == IntPtr.Zero || menu == null || menu.Handle == IntPtr.Zero)
            return;
        ObjCRuntime.objc_msgSend_void(Handle, _popUpStatusItemMenu, menu.Handle);
    }

    // Property to get or set whether the status button should animate highlight on menu pop-up
    public bool HighlightMode
    {
        get
        {
            if (Handle == IntPtr.Zero)
                return false;
            return ObjCRuntime.objc_msgSend_bool(this.Handle, _highlightMode);
        }
        set
        {
            if (Handle == IntPtr.Zero)
                return;
            ObjCRuntime.objc_msgSend_void_bool(this.Handle, _setHighlightMode, value);
        }
    }
}
