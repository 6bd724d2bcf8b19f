/*
 * Bit flags for keyboard modifier keys, each one bit from bit 16 upward, combined with bitwise OR.
 */
namespace MacPlatformBindings.AppKit;

/// <summary>
/// NSEventModifierFlags for keyboard shortcuts.
/// </summary>
[Flags]
public enum NSEventModifierFlags : ulong
{
    None        = 0,
    CapsLock    = 1 << 16,
    Shift       = 1 << 17,
    Control     = 1 << 18,
    Option      = 1 << 19,
    Command     = 1 << 20,
    NumericPad  = 1 << 21,
    Help        = 1 << 22,
    Function    = 1 << 23,
}
