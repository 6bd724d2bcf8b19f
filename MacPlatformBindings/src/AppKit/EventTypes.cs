/*
 * Gives managed names to AppKit event type codes and to the modifier-key bit mask, so raw native
 * values can be compared and tested by name.
 */
namespace MacPlatformBindings.AppKit
{
    /// <summary>NSEvent.EventType</summary>
    public enum NSEventType : long
    {
        LeftMouseDown = 1,
        LeftMouseUp = 2,
        RightMouseDown = 3,
        RightMouseUp = 4,
        MouseMoved = 5,
        LeftMouseDragged = 6,
        RightMouseDragged = 7,
        MouseEntered = 8,
        MouseExited = 9,
        KeyDown = 10,
        KeyUp = 11,
        FlagsChanged = 12,
        AppKitDefined = 13,
        SystemDefined = 14,
        ApplicationDefined = 15,
        Periodic = 16,
        CursorUpdate = 17,
        /// <summary>
        /// Codes 18 through 21 have no member, so a raw value in that range casts to an unnamed
        /// NSEventType.
        /// </summary>
        ScrollWheel = 22,
        TabletPoint = 23,
        TabletProximity = 24,
        OtherMouseDown = 25,
        OtherMouseUp = 26,
        OtherMouseDragged = 27,
        /// <summary>
        /// Other is declared last but has value 0.
        /// </summary>
        Other = 0,
    }

    [Flags]
    public enum NSEventModifierMask : ulong
    {
        None = 0,
        /// <summary>
        /// Modifier bits start at bit 16, and bits 0 to 15 have no named member.
        /// </summary>
        AlphaShiftKeyMask = 1UL << 16,
        ShiftKeyMask = 1UL << 17,
        ControlKeyMask = 1UL << 18,
        AlternateKeyMask = 1UL << 19,
        CommandKeyMask = 1UL << 20,
        NumericPadKeyMask = 1UL << 21,
        HelpKeyMask = 1UL << 22,
        FunctionKeyMask = 1UL << 23,
    }
}
