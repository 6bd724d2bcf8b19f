/*
 * Wraps an AppKit view controller, either creating and owning one through AllocInit or wrapping an
 * existing handle that is not owned by default, and exposes its view, sending nil when it is set
 * to null.
 */
using System;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSViewController : NSObject
{
    static readonly Selector s_view = new("view");
    static readonly Selector s_setView = new("setView:");

    public NSViewController() : base(Classes.NSViewController.AllocInit(), true)
    {
    }

    public NSViewController(nint handle, bool ownsHandle = false) : base(handle, ownsHandle)
    {
    }

    public NSView View {
        get {
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, s_view);
            return NSObject.FromProperty<NSView>(h);
        }
        set { ObjCRuntime.objc_msgSend_void(Handle, s_setView, value?.Handle ?? IntPtr.Zero); }
    }
}
