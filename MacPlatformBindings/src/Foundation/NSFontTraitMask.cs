/*
 * Font trait bits, one per trait, meant to be combined.
 */
namespace MacPlatformBindings.Foundation;

/// <summary>NSFontTraitMask</summary>
[Flags]
public enum NSFontTraitMask : ulong
{
    Italic = 0x0000_0001,
    Bold = 0x0000_0002,
    Unbold = 0x0000_0004,
    NonStandardCharacterSet = 0x0000_0008,
    Narrow = 0x0000_0010,
    Expanded = 0x0000_0020,
    Condensed = 0x0000_0040,
    SmallCaps = 0x0000_0080,
    Poster = 0x0000_0100,
    Compressed = 0x0000_0200,
    FixedPitch = 0x0000_0400,
    /// <summary>
    /// Unitalic sits at bit 24, far from Italic at bit 0, leaving bits 11 to 23 unnamed.
    /// </summary>
    Unitalic = 0x0100_0000,
}
