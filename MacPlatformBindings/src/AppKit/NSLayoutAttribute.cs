/*
 * Layout attribute codes held as 64-bit integers, where zero means no attribute.
 */
namespace MacPlatformBindings.AppKit;

/// <summary>NSLayoutAttribute (NSInteger)</summary>
public enum NSLayoutAttribute : long
{
    NotAnAttribute = 0,
    Left = 1,
    Right = 2,
    Top = 3,
    Bottom = 4,
    Leading = 5,
    Trailing = 6,
    Width = 7,
    Height = 8,
    CenterX = 9,
    CenterY = 10,
    LastBaseline = 11,
    FirstBaseline = 12,
}
