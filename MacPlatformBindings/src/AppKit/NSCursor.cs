/*
 * Wraps AppKit cursors. Four system cursors are fetched from the NSCursor class on first access,
 * wrapped without ownership and cached in static fields. Instances can be made current directly or
 * pushed onto AppKit's cursor stack, and the class-level Pop undoes the most recent push.
 */
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>Typed wrapper around NSCursor.</summary>
public class NSCursor : NSObject
{
    /// <summary>
    /// protected keeps construction within this class and its subclasses, so outside code reaches
    /// cursors only through the cached static properties.
    /// </summary>
    protected NSCursor(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    // ------------------------------------------------------------------
    // Well-known system cursors (class-level singletons, not owned)
    // ------------------------------------------------------------------

    private static readonly Selector _arrowCursor           = new("arrowCursor");
    private static readonly Selector _pointingHandCursor    = new("pointingHandCursor");
    private static readonly Selector _iBeamCursor           = new("IBeamCursor");
    private static readonly Selector _crosshairCursor       = new("crosshairCursor");
    private static readonly Selector _closedHandCursor      = new("closedHandCursor");
    private static readonly Selector _openHandCursor        = new("openHandCursor");
    private static readonly Selector _resizeLeftCursor      = new("resizeLeftCursor");
    private static readonly Selector _resizeRightCursor     = new("resizeRightCursor");
    private static readonly Selector _resizeUpCursor        = new("resizeUpCursor");
    private static readonly Selector _resizeDownCursor      = new("resizeDownCursor");
    private static readonly Selector _set                   = new("set");
    private static readonly Selector _push                  = new("push");
    private static readonly Selector _pop                   = new("pop");

    // Cached wrapper instances – cursors are global singletons, no per-call allocation needed.
    private static NSCursor? _arrow;
    private static NSCursor? _pointingHand;
    private static NSCursor? _iBeam;
    private static NSCursor? _crosshair;

    /// <summary>
    /// First access stores the wrapper through ??= and later accesses return the same instance; the
    /// handle is not retained and is wrapped with ownsHandle false.
    /// </summary>
    public static NSCursor ArrowCursor => _arrow ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSCursor, (nint)_arrowCursor), ownsHandle: false);

    public static NSCursor PointingHandCursor => _pointingHand ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSCursor, (nint)_pointingHandCursor), ownsHandle: false);

    public static NSCursor IBeamCursor => _iBeam ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSCursor, (nint)_iBeamCursor), ownsHandle: false);

    public static NSCursor CrosshairCursor => _crosshair ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSCursor, (nint)_crosshairCursor), ownsHandle: false);

    /// <summary>
    /// Set makes this cursor current without touching the push/pop stack; with a zero handle it
    /// does nothing.
    /// </summary>
    public void Set()
    {
        if (Handle != nint.Zero)
            ObjCRuntime.objc_msgSend_void(Handle, (nint)_set);
    }

    public void Push()
    {
        if (Handle != nint.Zero)
            ObjCRuntime.objc_msgSend_void(Handle, (nint)_push);
    }

    /// <summary>
    /// Static because pop is sent to the NSCursor class rather than to an instance; it undoes the
    /// most recent Push, whichever wrapper made it.
    /// </summary>
    public static void Pop()
        => ObjCRuntime.objc_msgSend_void((nint)Classes.NSCursor, (nint)_pop);
}
