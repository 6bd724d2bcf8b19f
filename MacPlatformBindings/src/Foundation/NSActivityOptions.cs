/*
 * Flags describing an activity's effect on system sleep and termination, stored in 64 bits.
 */
namespace MacPlatformBindings.Foundation;

[Flags]
public enum NSActivityOptions : ulong
{
    IdleSystemSleepDisabled = 1 << 20,
    /// <summary>
    /// Needs the 1UL operand, because an int 1 shifted by 40 shifts by only 8.
    /// </summary>
    IdleDisplaySleepDisabled = 1UL << 40,
    SuddenTerminationDisabled = 1 << 14,
    AutomaticTerminationDisabled = 1 << 15,
    UserInitiated = 0x00FFFFFF,
    /// <summary>
    /// Clears bit 20 from UserInitiated: 0x00FFFFFF with 0x00100000 removed gives 0x00EFFFFF.
    /// </summary>
    UserInitiatedAllowingIdleSystemSleep = UserInitiated & ~IdleSystemSleepDisabled,
    Background = 0x000000FF,
    LatencyCritical = 0xFF00000000,
    AnimationTrackingEnabled = 1UL << 45
}
