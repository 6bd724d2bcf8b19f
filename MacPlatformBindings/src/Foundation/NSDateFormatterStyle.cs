/*
 * Date formatter style values, None through Full, numbered 0 to 4.
 */
namespace MacPlatformBindings.Foundation;

/// <summary>NSDateFormatter.Style</summary>
public enum NSDateFormatterStyle : ulong
{
    None = 0,
    Short = 1,
    Medium = 2,
    Long = 3,
    Full = 4,
}
