/*
 * String encoding identifiers as 64-bit values; members are not in numeric order, with UTF8 at 4
 * and ASCII at 1.
 */
using System.Text;

namespace MacPlatformBindings.Foundation;

/// <summary>NSString.Encoding</summary>
public enum NSStringEncoding : ulong
{
    UTF8 = 4,
    ASCII = 1,
    UTF16 = 10,
    UTF16BigEndian = 2415919360,
    UTF16LittleEndian = 2483028224,
    UTF32 = 2348810496,
    UTF32BigEndian = 2550137088,
    UTF32LittleEndian = 2617245952,
}
