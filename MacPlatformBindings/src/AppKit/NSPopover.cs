/*
 * Wraps an AppKit popover object: each property and method sends one Objective-C message to Handle
 * through ObjCRuntime, using selectors registered once as static fields. A popover made with the
 * parameterless constructor is allocated and initialized here and owned by the wrapper. One
 * wrapped from an existing handle is not owned unless the caller passes true.
 */
using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSPopover : NSObject
{
    private static readonly Selector s_showRelativeToRect = new Selector("showRelativeToRect:ofView:preferredEdge:");
    private static readonly Selector s_close = new Selector("close");
    private static readonly Selector s_performClose = new Selector("performClose:");
    private static readonly Selector s_contentViewController = new Selector("contentViewController");
    private static readonly Selector s_setContentViewController = new Selector("setContentViewController:");
    private static readonly Selector s_contentSize = new Selector("contentSize");
    private static readonly Selector s_setContentSize = new Selector("setContentSize:");
    private static readonly Selector s_behavior = new Selector("behavior");
    private static readonly Selector s_setBehavior = new Selector("setBehavior:");
    private static readonly Selector s_isShown = new Selector("isShown");
    private static readonly Selector s_animates = new Selector("animates");
    private static readonly Selector s_setAnimates = new Selector("setAnimates:");

    /// <summary>
    /// Allocates and initializes a new native popover, and passing true makes this wrapper the
    /// owner of that handle.
    /// </summary>
    public NSPopover() : base(Classes.NSPopover.AllocInit(), true) { }
    public NSPopover(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    public NSViewController? ContentViewController
    {
        get => FromProperty<NSViewController>(ObjCRuntime.objc_msgSend_IntPtr(Handle, s_contentViewController));
        // A null value sends a zero pointer, which clears the content view controller.
        set => ObjCRuntime.objc_msgSend_void(Handle, s_setContentViewController, value?.Handle ?? IntPtr.Zero);
    }

    public CGSize ContentSize
    {
        get => ObjCRuntime.objc_msgSend_CGSize(Handle, s_contentSize);
        set => ObjCRuntime.objc_msgSend_void_CGSize(Handle, s_setContentSize, value);
    }

    public NSPopoverBehavior Behavior
    {
        get => (NSPopoverBehavior)ObjCRuntime.objc_msgSend_nint(Handle, s_behavior);
        // The enum is sent and read as its nint value, so each member has to match the native
        // behavior number.
        set => ObjCRuntime.objc_msgSend_void_nint(Handle, s_setBehavior, (nint)value);
    }

    public bool IsShown => ObjCRuntime.objc_msgSend_bool(Handle, s_isShown);

    public bool Animates
    {
        get => ObjCRuntime.objc_msgSend_bool(Handle, s_animates);
        set => ObjCRuntime.objc_msgSend_void_bool(Handle, s_setAnimates, value);
    }

    public void ShowRelativeToRect(CGRect positioningRect, NSView positioningView, NSRectEdge preferredEdge)
    {
        // positioningView must not be null, because its Handle is read before the message is sent;
        // preferredEdge is sent as its nint value.
        ObjCRuntime.objc_msgSend_void_CGRect_IntPtr_nint(Handle, s_showRelativeToRect, positioningRect, positioningView.Handle, (nint)preferredEdge);
    }

    public void Close()
    {
        ObjCRuntime.objc_msgSend_void(Handle, s_close);
    }

    public void PerformClose()
    {
        // The sender argument of performClose: is passed as a zero pointer.
        ObjCRuntime.objc_msgSend_void(Handle, s_performClose, IntPtr.Zero);
    }
}
