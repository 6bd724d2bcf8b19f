/*
 * Names text alignment values 0 to 4, Left through Natural.
 */
namespace MacPlatformBindings.AppKit;

/// <summary>NSTextAlignment</summary>
public enum NSTextAlignment : long
{
    Left = 0,
    Right = 1,
    Center = 2,
    Justified = 3,
    Natural = 4
}
