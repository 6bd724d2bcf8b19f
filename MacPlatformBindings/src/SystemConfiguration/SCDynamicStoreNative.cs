using System.Runtime.InteropServices;

namespace MacPlatformBindings.SystemConfiguration;

/// <summary>
/// P/Invoke declarations for functions in the SystemConfiguration framework's SCDynamicStore API.
/// These are C functions (not ObjC).
/// </summary>
internal static partial class SCDynamicStoreNative
{
    private const string SCLibrary = "/System/Library/Frameworks/SystemConfiguration.framework/SystemConfiguration";

    /// <summary>
    /// Creates a dynamic store key for a network service entity.
    /// Returns a CFStringRef that must be CFRelease'd by the caller.
    /// </summary>
    [LibraryImport(SCLibrary)]
    public static partial nint SCDynamicStoreKeyCreateNetworkServiceEntity(
        nint allocator, nint domain, nint serviceID, nint entity);

    /// <summary>
    /// Creates a CFRunLoopSource to receive SCDynamicStore update callbacks.
    /// The callback and context are registered via <c>SCDynamicStoreCreate</c>.
    /// Returns a CFRunLoopSourceRef that must be CFRelease'd by the caller.
    /// </summary>
    [LibraryImport(SCLibrary)]
    public static partial nint SCDynamicStoreCreateRunLoopSource(
        nint allocator, nint store, int order);

    /// <summary>
    /// Creates a dynamic store session with the given callback and context.
    /// Returns an SCDynamicStoreRef that must be CFRelease'd by the caller.
    /// </summary>
    [LibraryImport(SCLibrary)]
    public static partial nint SCDynamicStoreCreate(
        nint allocator, nint name, nint callout, ref SCDynamicStoreContext context);

    /// <summary>
    /// Specifies the keys and key patterns to monitor for changes.
    /// </summary>
    [LibraryImport(SCLibrary)]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool SCDynamicStoreSetNotificationKeys(
        nint store, nint keys, nint patterns);
}
