/*
 * Null-tolerant helpers that read an NSObject's native handle, treating a null object as a zero
 * handle.
 */
namespace MacPlatformBindings.ObjectiveC;

public static class NSObjectExtensions
{
    public static nint SafeHandle(this NSObject? obj) => obj?.Handle ?? nint.Zero;

    public static bool IsUsable(this NSObject? obj) => obj != null && obj.Handle != nint.Zero;
}
