namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// Exception thrown when CFHost fails to resolve an address or produces invalid results.
/// </summary>
public class HostResolutionException : Exception
{
    public HostResolutionException()
    {
    }

    public HostResolutionException(string message)
        : base(message)
    {
    }

    /// <summary>
    /// Keeps the lower-level failure available as InnerException when wrapping it.
    /// </summary>
    public HostResolutionException(string message, Exception inner)
        : base(message, inner)
    {
    }
}
