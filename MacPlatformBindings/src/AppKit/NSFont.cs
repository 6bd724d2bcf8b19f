using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>Typed wrapper around NSFont.</summary>
public class NSFont : NSObject
{
    /// <summary>
    /// protected leaves Wrap and the static factories as the way for other code to obtain fonts.
    /// </summary>
    protected NSFont(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// A zero handle yields null rather than an empty wrapper.
    /// </summary>
    public static NSFont? Wrap(nint handle, bool ownsHandle = true)
        => handle == nint.Zero ? null : new NSFont(handle, ownsHandle);

    // ------------------------------------------------------------------
    // Factory methods (class-level on NSFont)
    // ------------------------------------------------------------------

    private static readonly Selector _systemFontOfSize                    = new("systemFontOfSize:");
    private static readonly Selector _systemFontOfSizeWeight              = new("systemFontOfSize:weight:");
    private static readonly Selector _boldSystemFontOfSize                = new("boldSystemFontOfSize:");
    private static readonly Selector _menuBarFontOfSize                   = new("menuBarFontOfSize:");
    private static readonly Selector _monospacedDigitSystemFontOfSizeWeight = new("monospacedDigitSystemFontOfSize:weight:");
    private static readonly Selector _monospacedSystemFontOfSizeWeight    = new("monospacedSystemFontOfSize:weight:");
    private static readonly Selector _systemFontSize                      = new("systemFontSize");
    private static readonly Selector _smallSystemFontSize                 = new("smallSystemFontSize");
    private static readonly Selector _labelFontSize                       = new("labelFontSize");

    /// <summary>
    /// These instance selectors are sent to a font's handle rather than to the NSFont class.
    /// </summary>
    private static readonly Selector _pointSize   = new("pointSize");
    private static readonly Selector _familyName  = new("familyName");
    private static readonly Selector _fontName    = new("fontName");
    private static readonly Selector _displayName = new("displayName");

    /// <summary>
    /// Each size property is queried from the class on every read; nothing is cached.
    /// </summary>
    public static double SystemFontSize =>
        ObjCRuntime.objc_msgSend_double((nint)Classes.NSFont, (nint)_systemFontSize);

    public static double SmallSystemFontSize =>
        ObjCRuntime.objc_msgSend_double((nint)Classes.NSFont, (nint)_smallSystemFontSize);

    public static double LabelFontSize =>
        ObjCRuntime.objc_msgSend_double((nint)Classes.NSFont, (nint)_labelFontSize);

    public static NSFont SystemFontOfSize(double size)
    {
        // The size is sent through the nfloat variant of objc_msgSend to match the CGFloat
        // argument that the selector takes.
        nint result = ObjCRuntime.objc_msgSend_IntPtr_nfloat(
            (nint)Classes.NSFont, (nint)_systemFontOfSize, size);
        // Under Cocoa naming rules the caller does not own objects returned by these factory
        // methods, so each factory retains the result before wrapping it with ownsHandle true;
        // without the retain, the font could be freed while still wrapped.
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSFont(result);
    }

    public static NSFont SystemFontOfSize(double size, NSFontWeight weight)
    {
        nint result = ObjCRuntime.objc_msgSend_IntPtr_nfloat_nfloat(
            (nint)Classes.NSFont, (nint)_systemFontOfSizeWeight, size, NSFontWeights.ToDouble(weight));
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSFont(result);
    }

    public static NSFont BoldSystemFontOfSize(double size)
    {
        nint result = ObjCRuntime.objc_msgSend_IntPtr_nfloat(
            (nint)Classes.NSFont, (nint)_boldSystemFontOfSize, size);
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSFont(result);
    }

    public static NSFont MenuBarFontOfSize(double size)
    {
        nint result = ObjCRuntime.objc_msgSend_IntPtr_nfloat(
            (nint)Classes.NSFont, (nint)_menuBarFontOfSize, size);
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSFont(result);
    }

    public static NSFont MonospacedDigitSystemFontOfSize(double size, NSFontWeight weight)
    {
        nint result = ObjCRuntime.objc_msgSend_IntPtr_nfloat_nfloat(
            (nint)Classes.NSFont, (nint)_monospacedDigitSystemFontOfSizeWeight, size, NSFontWeights.ToDouble(weight));
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSFont(result);
    }

    public static NSFont MonospacedSystemFontOfSize(double size, NSFontWeight weight)
    {
        nint result = ObjCRuntime.objc_msgSend_IntPtr_nfloat_nfloat(
            (nint)Classes.NSFont, (nint)_monospacedSystemFontOfSizeWeight, size, NSFontWeights.ToDouble(weight));
        ObjCRuntime.objc_msgSend_IntPtr(result, (nint)Selectors.Retain);
        return new NSFont(result);
    }

    // ------------------------------------------------------------------
    // Instance properties
    // ------------------------------------------------------------------

    public double PointSize =>
        ObjCRuntime.objc_msgSend_double(Handle, (nint)_pointSize);

    /// <summary>
    /// Each name string is read fresh on every access and converted by NSString.ToManaged into a
    /// nullable result; like PointSize, these instance reads do not check for a zero handle.
    /// </summary>
    public string? FamilyName =>
        NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_familyName));

    public string? FontName =>
        NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_fontName));

    public string? DisplayName =>
        NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_displayName));
}
