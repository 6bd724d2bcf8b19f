namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// CFSocket address family constants.
/// </summary>
public static class SocketAddressFamily
{
    /// <summary>
    /// These are one byte, like the Darwin address family field. IPv6 is 30 here.
    /// </summary>
    public const byte IPv4 = 2;
    public const byte IPv6 = 30;
}
