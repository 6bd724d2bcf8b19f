/*
 * Wraps a status bar button handle, reads and sets its image by message send, and passes click
 * callbacks on to ManagedNSStatusBarButton.
 */
using System;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSStatusBarButton : NSButton
{
    private static readonly Selector _image = new Selector("image");
    private static readonly Selector _setImage = new Selector("setImage:");

    protected NSStatusBarButton(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    public static NSStatusBarButton? Wrap(nint handle, bool ownsHandle = false)
    {
        // A zero handle gives null, so callers never get a wrapper around a missing button.
        if (handle == IntPtr.Zero) return null;
        return new NSStatusBarButton(handle, ownsHandle);
    }

    public NSImage? Image
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            nint imagePtr = ObjCRuntime.objc_msgSend_IntPtr(Handle, _image);
            // The image is wrapped without ownership, and a nil image or a zero button handle both
            // give null.
            return imagePtr != IntPtr.Zero ? NSImage.Wrap(imagePtr, false) : null;
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            ObjCRuntime.objc_msgSend_void(Handle, _setImage, value?.Handle ?? IntPtr.Zero);
        }
    }

    public void InstallLeftClickHandlers(Action? onSingleClick, Action? onDoubleClick)
    {
        if (Handle == IntPtr.Zero) return;
        ManagedNSStatusBarButton.AttachTo(this, onSingleClick, onDoubleClick);
    }
}
