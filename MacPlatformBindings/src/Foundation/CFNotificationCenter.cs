using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Notification name constants used for watching for locale changes on macOS.
/// </summary>
public static class CFNotificationCenter
{
    private const string CoreFoundationLib =
        "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    /// <summary>Notification emitted by CFLocale when the user's locale changes.</summary>
    public const string LocaleDidChangeNotification =
        "kCFLocaleCurrentLocaleDidChangeNotification";

    // ------------------------------------------------------------------
    // CFNotificationCenter types and functions
    // ------------------------------------------------------------------

    private const uint kCFStringEncodingUTF8 = 0x08000100;

    // Holds GCHandles for the pinned CFNotificationCallback delegates.
    // The delegates are stored as GCHandles so their native function pointers
    // remain stable for the lifetime of the process (notifications watchers are
    // expected to run for the entire process lifetime).
    private static readonly List<GCHandle> _pinnedDelegates = new();
    private static readonly object _lock = new();

    [DllImport(CoreFoundationLib)]
    private static extern IntPtr CFNotificationCenterGetLocalCenter();

    [DllImport(CoreFoundationLib)]
    private static extern IntPtr CFNotificationCenterGetDarwinNotifyCenter();

    [DllImport(CoreFoundationLib)]
    private static extern void CFNotificationCenterAddObserver(
        IntPtr center,
        IntPtr observer,
        CFNotificationCallback callBack,
        IntPtr name,
        IntPtr obj,
        int suspensionBehavior);

    // CFStringCreateWithCString — needed to register for a named notification.
    [DllImport(CoreFoundationLib)]
    private static extern IntPtr CFStringCreateWithCString(
        IntPtr allocator,
        [MarshalAs(UnmanagedType.LPUTF8Str)] string cStr,
        uint encoding);

    [DllImport(CoreFoundationLib)]
    private static extern void CFRelease(IntPtr cf);

    // ------------------------------------------------------------------
    // CFNotificationSuspensionBehavior values
    // ------------------------------------------------------------------

    private const int CFNotificationSuspensionBehaviorDeliverImmediately = 4;
    private const int CFNotificationSuspensionBehaviorCoalesce = 2;

    // ------------------------------------------------------------------
    // CFNotificationCallback delegate
    // ------------------------------------------------------------------

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void CFNotificationCallback(
        IntPtr center,
        IntPtr observer,
        IntPtr name,
        IntPtr obj,
        IntPtr userInfo);

    /// <summary>
    /// Registers an observer on the *local* CFNotificationCenter for a named
    /// system notification (e.g. <see cref="LocaleDidChangeNotification"/>).
    /// The <paramref name="handler"/> is called on whatever thread the native
    /// notification fires on — callers must marshal to their UI thread themselves.
    /// </summary>
    public static void AddLocalObserver(string notificationName, Action handler)
    {
        IntPtr center = CFNotificationCenterGetLocalCenter();
        IntPtr name = CFStringCreateWithCString(IntPtr.Zero, notificationName, kCFStringEncodingUTF8);

        // allocator = IntPtr.Zero (kCFAllocatorDefault)
        // suspensionBehavior = kCFNotificationSuspensionBehaviorCoalesce
        CFNotificationCallback stub = (_, _, _, _, _) => handler();
        lock (_lock) { _pinnedDelegates.Add(GCHandle.Alloc(stub)); }

        CFNotificationCenterAddObserver(
            center,
            IntPtr.Zero,          // observer (null = process)
            stub,
            name,
            IntPtr.Zero,          // obj (null = any)
            CFNotificationSuspensionBehaviorCoalesce);

        if (name != IntPtr.Zero) CFRelease(name);
    }

    /// <summary>
    /// Same as <see cref="AddLocalObserver"/> but uses the Darwin notify center,
    /// which forwards notifications across process boundaries.
    /// </summary>
    public static void AddDarwinObserver(string notificationName, Action handler)
    {
        IntPtr center = CFNotificationCenterGetDarwinNotifyCenter();
        IntPtr name = CFStringCreateWithCString(IntPtr.Zero, notificationName, kCFStringEncodingUTF8);

        CFNotificationCallback stub = (_, _, _, _, _) => handler();
        lock (_lock) { _pinnedDelegates.Add(GCHandle.Alloc(stub)); }

        CFNotificationCenterAddObserver(
            center,
            IntPtr.Zero,
            stub,
            name,
            IntPtr.Zero,
            CFNotificationSuspensionBehaviorDeliverImmediately);

        if (name != IntPtr.Zero) CFRelease(name);
    }
}
