namespace MacPlatformBindings.Darwin;

/// <summary>
/// struct sched_param
/// </summary>
public struct SchedParam
{
    /// <summary>
    /// The valid priority range depends on the thread's scheduling policy.
    /// </summary>
    public int sched_priority;
}
