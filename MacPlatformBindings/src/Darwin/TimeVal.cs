namespace MacPlatformBindings.Darwin;

/// <summary>
/// struct timeval
/// </summary>
public struct TimeVal
{
    public long tv_sec;   // time_t
    /// <summary>
    /// Keep microseconds in 0 to 999999 and carry any overflow into tv_sec.
    /// </summary>
    public int tv_usec;      // suseconds_t
}
