/*
 * Wraps an AppKit event so input handling code can read its type, location, modifiers, click
 * count, key code and window handle. Each instance read returns a neutral value (Other, Empty,
 * None or 0) when the handle is zero instead of sending a message. Two static reads query the
 * NSEvent class for the current modifier state and the double-click interval.
 */
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>Typed wrapper around NSEvent.</summary>
public class NSEvent : NSObject
{
    public NSEvent(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    private static readonly Selector _type              = new("type");
    private static readonly Selector _locationInWindow  = new("locationInWindow");
    private static readonly Selector _modifierFlags     = new("modifierFlags");
    private static readonly Selector _clickCount        = new("clickCount");
    private static readonly Selector _window            = new("window");
    private static readonly Selector _characters        = new("characters");
    private static readonly Selector _keyCode           = new("keyCode");
    private static readonly Selector _modifierFlagsClass = new("modifierFlags");
    private static readonly Selector _doubleClickIntervalSel = new("doubleClickInterval");

    /// <summary>
    /// The native integer is widened to long before the enum cast, so an unrecognised native value
    /// becomes an unnamed NSEventType rather than an error.
    /// </summary>
    public NSEventType Type =>
        Handle == nint.Zero
            ? NSEventType.Other
            : (NSEventType)(long)ObjCRuntime.objc_msgSend_nint(Handle, (nint)_type);

    public CGPoint LocationInWindow =>
        Handle == nint.Zero
            ? CGPoint.Empty
            : ObjCRuntime.objc_msgSend_CGPoint(Handle, (nint)_locationInWindow);

    public NSEventModifierMask ModifierFlags =>
        Handle == nint.Zero
            ? NSEventModifierMask.None
            : (NSEventModifierMask)(ulong)ObjCRuntime.objc_msgSend_nuint(Handle, (nint)_modifierFlags);

    public nint ClickCount =>
        Handle == nint.Zero
            ? 0
            : ObjCRuntime.objc_msgSend_nint(Handle, (nint)_clickCount);

    /// <summary>
    /// Returns the raw window pointer rather than a wrapper, and nothing is retained.
    /// </summary>
    public nint WindowHandle =>
        Handle == nint.Zero
            ? nint.Zero
            : ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_window);

    /// <summary>
    /// The key code arrives as a native integer and is cut to its low 16 bits by the ushort cast.
    /// </summary>
    public ushort KeyCode =>
        Handle == nint.Zero
            ? (ushort)0
            : (ushort)ObjCRuntime.objc_msgSend_nint(Handle, (nint)_keyCode);

    // ------------------------------------------------------------------
    // Class-level statics on NSEvent
    // ------------------------------------------------------------------

    public static NSEventModifierMask CurrentModifierFlags =>
        (NSEventModifierMask)(ulong)ObjCRuntime.objc_msgSend_nuint(
            (nint)Classes.NSEvent, (nint)_modifierFlagsClass);

    /// <summary>
    /// Sent to the NSEvent class, so the value is the system setting at call time and is not tied
    /// to any event.
    /// </summary>
    public static double DoubleClickInterval =>
        ObjCRuntime.objc_msgSend_double((nint)Classes.NSEvent, (nint)_doubleClickIntervalSel);
}
