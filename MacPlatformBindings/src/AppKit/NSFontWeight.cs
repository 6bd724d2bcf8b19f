/*
 * Names font weights as integers, from UltraLight at -80 through Regular at 0 to Black at 62.
 */
namespace MacPlatformBindings.AppKit;

/// <summary>NSFontWeight (NSFontWeightXXX namespace constants)</summary>
public enum NSFontWeight : int
{
    UltraLight = -80,
    Thin = -60,
    Light = -40,
    Regular = 0,
    Medium = 23,
    Semibold = 30,
    Bold = 40,
    Heavy = 56,
    Black = 62,
}
