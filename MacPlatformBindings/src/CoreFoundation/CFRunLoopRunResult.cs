namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// CFRunLoop run result values.
/// </summary>
public enum CFRunLoopRunResult : int
{
    /// <summary>
    /// There is no zero member, so default(CFRunLoopRunResult) names no result.
    /// </summary>
    Finished = 1,
    Stopped = 2,
    TimedOut = 3,
    HandledSource = 4,
}
