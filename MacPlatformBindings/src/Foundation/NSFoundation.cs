using System.Runtime.InteropServices;

using MacPlatformBindings.CoreFoundation;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Provides access to Foundation framework functions.
/// </summary>
public static partial class NSFoundation
{
    private const string FoundationLibrary = "/System/Library/Frameworks/Foundation.framework/Foundation";
    private const string SystemConfigurationLibrary = "/System/Library/Frameworks/SystemConfiguration.framework/SystemConfiguration";

    /// <summary>
    /// Gets the full name (RealName) of the current user.
    /// </summary>
    /// <returns>The full user name.</returns>
    [LibraryImport(FoundationLibrary)]
    public static partial IntPtr NSFullUserName();

    /// <summary>
    /// Gets the login name of the current user.
    /// </summary>
    /// <returns>The user name.</returns>
    [LibraryImport(FoundationLibrary)]
    public static partial IntPtr NSUserName();

    /// <summary>
    /// Gets the computer's Sharing preferences name.
    /// </summary>
    /// <param name="store">The dynamic store session, or zero.</param>
    /// <param name="encoding">Receives the string encoding, or zero if not needed.</param>
    /// <returns>The computer name.</returns>
    [LibraryImport(SystemConfigurationLibrary)]
    public static partial IntPtr SCDynamicStoreCopyComputerName(IntPtr store, IntPtr encoding);

    /// <summary>
    /// Gets the full name (RealName) of the current user.
    /// </summary>
    /// <returns>The full user name.</returns>
    public static string? GetFullUserName()
    {
        var ptr = NSFullUserName();
        return NSString.ToManaged(ptr);
    }

    /// <summary>
    /// Gets the login name of the current user.
    /// </summary>
    /// <returns>The user name.</returns>
    public static string? GetUserName()
    {
        var ptr = NSUserName();
        return NSString.ToManaged(ptr);
    }

    /// <summary>
    /// Gets the computer's Sharing preferences name.
    /// </summary>
    /// <returns>The computer name, or null if not found.</returns>
    public static string? GetComputerName()
    {
        var ptr = SCDynamicStoreCopyComputerName(IntPtr.Zero, IntPtr.Zero);

        if (ptr == IntPtr.Zero)
        {
            return null;
        }

        try
        {
            return NSString.ToManaged(ptr);
        }
        finally
        {
            CFObject.CFRelease(ptr);
        }
    }
}
