using System.Runtime.InteropServices;

namespace MacPlatformBindings.UserNotifications;

/// <summary>
/// Ensures the UserNotifications framework is loaded before P/Invoking its C symbols.
/// </summary>
internal static class UserNotificationsFramework
{
    private const string DylibPath = "/System/Library/Frameworks/UserNotifications.framework/UserNotifications";
    private static bool _loaded;

    [DllImport("libdl.dylib")]
    private static extern nint dlopen(string path, int mode);

    /// <summary>
    /// Loads the UserNotifications framework via dlopen (RTLD_LAZY).
    /// Safe to call multiple times — subsequent calls are no-ops.
    /// </summary>
    public static void EnsureLoaded()
    {
        if (_loaded)
            return;

        const int RTLD_LAZY = 1;
        var handle = dlopen(DylibPath, RTLD_LAZY);
        _loaded = handle != IntPtr.Zero;
    }
}
