/*
 * Wraps an AppKit titlebar accessory view controller and exposes its view and its layout
 * attribute, which chooses where in the titlebar the view is placed. The accessors send their
 * messages without checking Handle first.
 */
using System;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// A view controller for a titlebar accessory view.
/// </summary>
public class NSTitlebarAccessoryViewController : NSObject
{
    private static readonly Selector s_setView = new Selector("setView:");
    private static readonly Selector s_view = new Selector("view");
    private static readonly Selector s_setLayoutAttribute = new Selector("setLayoutAttribute:");
    private static readonly Selector s_layoutAttribute = new Selector("layoutAttribute");

    public NSTitlebarAccessoryViewController()
        : base(Classes.NSTitlebarAccessoryViewController.AllocInit(), true)
    {
    }

    /// <summary>
    /// ownsHandle defaults to false here, so wrapping an existing handle takes no ownership unless
    /// the caller asks for it.
    /// </summary>
    public NSTitlebarAccessoryViewController(nint handle, bool ownsHandle = false)
        : base(handle, ownsHandle)
    {
    }

    public NSView? View
    {
        get => FromProperty<NSView>(ObjCRuntime.objc_msgSend_IntPtr(Handle, s_view));
        set => ObjCRuntime.objc_msgSend_void(Handle, s_setView, value?.Handle ?? IntPtr.Zero);
    }

    public NSLayoutAttribute LayoutAttribute
    {
        // The layout attribute travels as an nint and is cast to and from NSLayoutAttribute.
        get => (NSLayoutAttribute)ObjCRuntime.objc_msgSend_nint(Handle, s_layoutAttribute);
        set => ObjCRuntime.objc_msgSend_void_nint(Handle, s_setLayoutAttribute, (nint)value);
    }
}
