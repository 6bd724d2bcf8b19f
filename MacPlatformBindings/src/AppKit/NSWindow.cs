/*
 * Wraps an existing AppKit window handle, not owned by default, and sends frame, title, content
 * view, ordering and titlebar calls directly to the native object.
 */
using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSWindow : NSObject
{
    static readonly Selector s_addTitlebarAccessoryViewController = new("addTitlebarAccessoryViewController:");
    static readonly Selector s_removeTitlebarAccessoryViewControllerAtIndex = new("removeTitlebarAccessoryViewControllerAtIndex:");
    static readonly Selector s_titlebarAccessoryViewControllers = new("titlebarAccessoryViewControllers");
    static readonly Selector s_setFrame = new("setFrame:display:");
    static readonly Selector s_frame = new("frame");
    static readonly Selector s_contentView = new("contentView");
    static readonly Selector s_makeKeyAndOrderFront = new("makeKeyAndOrderFront:");
    static readonly Selector s_orderOut = new("orderOut:");
    static readonly Selector s_close = new("close");
    static readonly Selector s_setTitle = new("setTitle:");
    static readonly Selector s_title = new("title");
    static readonly Selector s_titlebarAppearsTransparent = new("titlebarAppearsTransparent");
    static readonly Selector s_setTitlebarAppearsTransparent = new("setTitlebarAppearsTransparent:");

    public NSWindow(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    public CGRect Frame => ObjCRuntime.objc_msgSend_CGRect(Handle, s_frame);

    public void SetFrame(CGRect frame, bool display)
        => ObjCRuntime.objc_msgSend_void_CGRect_IntPtr(Handle, s_setFrame, frame, display ? (IntPtr)1 : IntPtr.Zero);

    public NSView ContentView {
        get {
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, s_contentView);
            // Converts the content view handle through FromProperty.
            return FromProperty<NSView>(h);
        }
    }

    public string Title {
        get => NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, s_title));
        set {
            // A null title becomes an empty string, so setTitle: is never sent nil. The temporary
            // NSString is disposed after the message.
            using var s = NSString.FromString(value ?? "");
            if (s != null)
                ObjCRuntime.objc_msgSend_void(Handle, s_setTitle, s.Handle);
        }
    }

    public void AddTitlebarAccessoryViewController(NSTitlebarAccessoryViewController controller)
        => ObjCRuntime.objc_msgSend_void(Handle, s_addTitlebarAccessoryViewController, controller.Handle);

    public void RemoveTitlebarAccessoryViewControllerAtIndex(nint index)
        => ObjCRuntime.objc_msgSend_void_nint_IntPtr(Handle, s_removeTitlebarAccessoryViewControllerAtIndex, index, IntPtr.Zero);

    public void MakeKeyAndOrderFront(NSObject sender)
        => ObjCRuntime.objc_msgSend_void(Handle, s_makeKeyAndOrderFront, sender?.Handle ?? IntPtr.Zero);

    public void OrderOut(NSObject sender)
        => ObjCRuntime.objc_msgSend_void(Handle, s_orderOut, sender?.Handle ?? IntPtr.Zero);

    public void Close()
        => ObjCRuntime.objc_msgSend_void(Handle, s_close);

    public bool TitlebarAppearsTransparent {
        get => ObjCRuntime.objc_msgSend_bool(Handle, s_titlebarAppearsTransparent);
        set => ObjCRuntime.objc_msgSend_void_bool(Handle, s_setTitlebarAppearsTransparent, value);
    }
}
