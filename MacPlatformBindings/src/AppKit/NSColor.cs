/*
 * Wraps AppKit color objects for managed code by sending Objective-C messages through ObjCRuntime,
 * using selectors built once in static fields. Colors built from components are retained before
 * being wrapped as owned. The named system colors are fetched without a retain, wrapped with
 * ownsHandle false and kept in lazily filled static fields. CGColor and the component reads query
 * the native object on every access rather than caching values.
 */
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>Typed wrapper around NSColor.</summary>
public class NSColor : NSObject
{
    /// <summary>
    /// protected internal lets subclasses and other code in this assembly wrap an existing handle
    /// directly; ownsHandle is passed through to NSObject unchanged.
    /// </summary>
    protected internal NSColor(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// Returns null for a zero handle instead of building a wrapper around nothing, so callers can
    /// test the result rather than the raw pointer.
    /// </summary>
    public static NSColor? Wrap(nint handle, bool ownsHandle = true)
        => handle == nint.Zero ? null : new NSColor(handle, ownsHandle);

    /// <summary>
    /// Scales each 0–255 byte to the 0.0–1.0 range the double overload expects; for example, red
    /// 255 becomes 1.0 and alpha 128 becomes about 0.502.
    /// </summary>
    public static NSColor FromRgba(byte red, byte green, byte blue, byte alpha)
        => FromRgba(red / 255.0, green / 255.0, blue / 255.0, alpha / 255.0);

    public static NSColor FromRgba(double red, double green, double blue, double alpha)
    {
        // colorWithRed:green:blue:alpha: is a class convenience method, so under Cocoa naming
        // rules the caller does not own the returned object; the retain that follows is what lets
        // it be wrapped as owned.
        nint color = ObjCRuntime.objc_msgSend_IntPtr_double_double_double_double(
            (nint)Classes.NSColor, (nint)_colorWithRed, red, green, blue, alpha);
        ObjCRuntime.objc_msgSend_IntPtr(color, (nint)Selectors.Retain);
        return new NSColor(color);
    }

    /// <summary>
    /// Returns a separate color with only the alpha replaced and leaves this instance unchanged;
    /// the result is retained before being wrapped as owned, for the same reason as in FromRgba.
    /// </summary>
    public NSColor ColorWithAlphaComponent(double alpha)
    {
        nint result = ObjCRuntime.objc_msgSend_IntPtr_double(Handle, (nint)_colorWithAlphaComponent, alpha);
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSColor(result);
    }

    /// <summary>
    /// Yields zero for a zero handle instead of sending a message; the CGColor pointer is not
    /// retained here, so this call does not extend its lifetime.
    /// </summary>
    public nint CGColor =>
        Handle == nint.Zero ? nint.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_CGColor);

    /// <summary>
    /// Each component property sends its message on every read, with no caching and no zero-handle
    /// check, so repeated reads each cost a native call.
    /// </summary>
    public double RedComponent =>
        ObjCRuntime.objc_msgSend_double(Handle, (nint)_redComponent);

    public double GreenComponent =>
        ObjCRuntime.objc_msgSend_double(Handle, (nint)_greenComponent);

    public double BlueComponent =>
        ObjCRuntime.objc_msgSend_double(Handle, (nint)_blueComponent);

    public double AlphaComponent =>
        ObjCRuntime.objc_msgSend_double(Handle, (nint)_alphaComponent);

    // ------------------------------------------------------------------
    // Well-known system colors
    // ------------------------------------------------------------------

    private static readonly Selector _colorWithRed            = new("colorWithRed:green:blue:alpha:");
    /// <summary>
    /// Selector strings must match the Objective-C method names exactly; each colon marks one
    /// argument, so colorWithAlphaComponent: takes one and the system color selectors take none.
    /// </summary>
    private static readonly Selector _colorWithAlphaComponent = new("colorWithAlphaComponent:");
    private static readonly Selector _systemGreen             = new("systemGreenColor");
    private static readonly Selector _systemRed               = new("systemRedColor");
    private static readonly Selector _white                   = new("whiteColor");
    private static readonly Selector _black                   = new("blackColor");
    private static readonly Selector _clear                   = new("clearColor");
    private static readonly Selector _text                    = new("textColor");
    private static readonly Selector _secondaryLabel          = new("secondaryLabelColor");
    private static readonly Selector _selectedMenuItem        = new("selectedMenuItemColor");
    private static readonly Selector _selectedMenuItemText    = new("selectedMenuItemTextColor");
    private static readonly Selector _selectedContentBackground = new("selectedContentBackgroundColor");
    private static readonly Selector _labelColor              = new("labelColor");
    private static readonly Selector _controlTextColor        = new("controlTextColor");
    private static readonly Selector _CGColor                 = new("CGColor");
    private static readonly Selector _redComponent            = new("redComponent");
    private static readonly Selector _greenComponent          = new("greenComponent");
    private static readonly Selector _blueComponent           = new("blueComponent");
    private static readonly Selector _alphaComponent          = new("alphaComponent");

    // Cached wrappers for the system colors, so we don't re-wrap on every access.
    private static NSColor? _systemGreenCached;
    private static NSColor? _systemRedCached;
    private static NSColor? _whiteCached;
    private static NSColor? _blackCached;
    private static NSColor? _clearCached;
    private static NSColor? _textCached;
    private static NSColor? _secondaryLabelCached;
    private static NSColor? _selectedMenuItemCached;
    private static NSColor? _selectedMenuItemTextCached;
    private static NSColor? _selectedContentBackgroundCached;
    private static NSColor? _labelColorCached;
    private static NSColor? _controlTextColorCached;

    /// <summary>
    /// Each system color property fills its cache field on first access through ??= and returns
    /// that same wrapper afterwards; the native object is not retained, and ownsHandle false marks
    /// it as not owned by the wrapper.
    /// </summary>
    public static NSColor SystemGreen => _systemGreenCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_systemGreen), ownsHandle: false);

    public static NSColor SystemRed => _systemRedCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_systemRed), ownsHandle: false);

    public static NSColor White => _whiteCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_white), ownsHandle: false);

    public static NSColor Black => _blackCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_black), ownsHandle: false);

    public static NSColor Clear => _clearCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_clear), ownsHandle: false);

    public static NSColor Text => _textCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_text), ownsHandle: false);

    public static NSColor SecondaryLabel => _secondaryLabelCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_secondaryLabel), ownsHandle: false);

    public static NSColor SelectedMenuItem => _selectedMenuItemCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_selectedMenuItem), ownsHandle: false);

    public static NSColor SelectedMenuItemText => _selectedMenuItemTextCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_selectedMenuItemText), ownsHandle: false);

    public static NSColor SelectedContentBackground => _selectedContentBackgroundCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_selectedContentBackground), ownsHandle: false);

    public static NSColor LabelColor => _labelColorCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_labelColor), ownsHandle: false);

    public static NSColor ControlTextColor => _controlTextColorCached ??=
        new(ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSColor, (nint)_controlTextColor), ownsHandle: false);
}
