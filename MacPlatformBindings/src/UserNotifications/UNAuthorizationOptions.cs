namespace MacPlatformBindings.UserNotifications;

/// <summary>
/// Authorization options for notification permissions (bit flags matching Apple's UNAuthorizationOptions).
/// </summary>
[Flags]
public enum UNAuthorizationOptions : ulong
{
    /// <summary>
    /// Combine these with |. None requests no permission at all.
    /// </summary>
    None = 0,
    Badge = 1UL << 0,
    Sound = 1UL << 1,
    Alert = 1UL << 2,
    CarPlay = 1UL << 3,
    CriticalAlert = 1UL << 4,
    ProvidesAppNotificationSettings = 1UL << 5,
    Provisional = 1UL << 6,
}
