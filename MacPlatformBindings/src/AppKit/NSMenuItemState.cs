/*
 * Menu item states as native-sized integer constants; Mixed is -1, not 2.
 */
using System;

namespace MacPlatformBindings.AppKit;

/// <summary>NSMenuItem.state constants</summary>
public static class NSMenuItemState
{
    public const nint Off = 0;
    public const nint On = 1;
    public const nint Mixed = -1;
}
