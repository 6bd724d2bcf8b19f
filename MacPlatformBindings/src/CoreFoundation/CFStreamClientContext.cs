/*
 * Mirrors the context record passed with stream callbacks; fields are raw pointers kept in
 * declared order.
 */
namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// CFStreamClientContext structure.
/// </summary>
public struct CFStreamClientContext
{
    public nint Version;
    public nint Info;
    public nint Retain;
    public nint Release;
    public nint CopyDescription;
}
