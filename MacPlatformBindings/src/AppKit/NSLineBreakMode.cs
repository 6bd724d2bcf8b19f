namespace MacPlatformBindings.AppKit;

/// <summary>NSLineBreakMode</summary>
public enum NSLineBreakMode : long
{
    ByWordWrapping = 0,
    ByCharWrapping = 1,
    ByClipping = 2,
    // NSLineBreakModeClipping is an alias for ByClipping.
    Clipping = 2,
    ByTruncatingHead = 3,
    ByTruncatingTail = 4,
    ByTruncatingMiddle = 5,
}
