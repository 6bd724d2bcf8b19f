/*
 * CFString encoding identifiers as unsigned 32-bit values.
 */
namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// CFString encoding constants.
/// </summary>
public enum CFStringEncoding : uint
{
    MacRoman = 0,
    WindowsLatin1 = 0x0500,
    ISOLatin1 = 0x0201,
    NextStepLatin = 0x0B01,
    ASCII = 0x0600,
    Unicode = 0x0100,
    UTF8 = 0x08000100,
    NonLossyASCII = 0x0BFF,
    /// <summary>
    /// UTF16 shares 0x0100 with Unicode, so the two names compare equal and ToString may print
    /// either.
    /// </summary>
    UTF16 = 0x0100,
    UTF16BE = 0x10000100,
    UTF16LE = 0x14000100,
    UTF32 = 0x0C000100,
    UTF32BE = 0x18000100,
    UTF32LE = 0x1C000100,
}
