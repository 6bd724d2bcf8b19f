/*
 * Bit flags for a tracking area, combined with bitwise OR.
 */
namespace MacPlatformBindings.AppKit;

[Flags]
public enum NSTrackingAreaOptions : ulong
{
    None = 0_0000_0000,
    MouseEnteredAndExited = 1 << 0,
    MouseMoved = 1 << 1,
    CursorUpdate = 1 << 2,
    /// <summary>
    /// Bit 3 is skipped, so this value is 16, not 8.
    /// </summary>
    ActiveWhenFirstResponder = 1 << 4,
    ActiveInKeyWindow = 1 << 5,
    ActiveInActiveApp = 1 << 6,
    ActiveAlways = 1 << 7,
    AssumeInside = 1 << 8,
    InVisibleRect = 1 << 9,
    EnabledDuringMouseDrag = 1 << 10,
}
