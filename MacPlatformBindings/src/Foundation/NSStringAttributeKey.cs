/*
 * Holds Foundation's attribute-name keys as lazily built NSString objects: each property
 * constructs its NSString from a fixed literal on first read, caches it in its backing field, and
 * returns that same instance afterwards. The ??= check isn't locked, so two threads reading the
 * same key at once may each construct an NSString before one is stored.
 */
namespace MacPlatformBindings.Foundation;

/// <summary>
/// Provides well-known NSString attribute keys used with NSAttributedString.
/// Each key is lazily created as an NSString at first access.
/// </summary>
public static class NSStringAttributeKey
{
    /// <summary>
    /// Stays null until Font is first read; from then on every read returns this one instance.
    /// </summary>
    private static NSString? _font;
    /// <summary>NSFontAttributeName.</summary>
    public static NSString Font => _font ??= new NSString("NSFont");

    private static NSString? _paragraphStyle;
    /// <summary>NSParagraphStyleAttributeName.</summary>
    public static NSString ParagraphStyle => _paragraphStyle ??= new NSString("NSParagraphStyle");

    /// <summary>
    /// The literal here is "NSColor", not "NSForegroundColor", so the key string differs from the
    /// property name.
    /// </summary>
    private static NSString? _foregroundColor;
    /// <summary>NSForegroundColorAttributeName.</summary>
    public static NSString ForegroundColor => _foregroundColor ??= new NSString("NSColor");

    private static NSString? _backgroundColor;
    /// <summary>NSBackgroundColorAttributeName.</summary>
    public static NSString BackgroundColor => _backgroundColor ??= new NSString("NSBackgroundColor");

    /// <summary>
    /// Backed by the literal "NSUnderline", without a "Style" suffix.
    /// </summary>
    private static NSString? _underlineStyle;
    /// <summary>NSUnderlineStyleAttributeName.</summary>
    public static NSString UnderlineStyle => _underlineStyle ??= new NSString("NSUnderline");

    private static NSString? _strikethroughStyle;
    /// <summary>NSStrikethroughStyleAttributeName.</summary>
    public static NSString StrikethroughStyle => _strikethroughStyle ??= new NSString("NSStrikethrough");

    private static NSString? _kern;
    /// <summary>NSKernAttributeName.</summary>
    public static NSString Kern => _kern ??= new NSString("NSKern");

    private static NSString? _baselineOffset;
    /// <summary>NSBaselineOffsetAttributeName.</summary>
    public static NSString BaselineOffset => _baselineOffset ??= new NSString("NSBaselineOffset");
}
