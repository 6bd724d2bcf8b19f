/*
 * Binds POSIX thread naming and scheduling calls, plus the call that maps a Mach thread port to a
 * pthread handle. The naming helpers copy the name into a 256-byte unmanaged buffer, convert it up
 * to its NUL, and free the buffer in a finally block. They return null when the handle is 0 or the
 * call fails. The Mach-thread path first converts the port to a pthread handle and then reads the
 * name through the pointer-sized bindings.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace MacPlatformBindings.Darwin;

/// <summary>
/// Bindings to POSIX threads and scheduling.
/// </summary>
public static partial class LibPThread
{
    private const string LibPThreadLibrary = "libpthread.dylib";
    private const string LibSystem = "libSystem.B.dylib";

    /// <summary>
    /// Scheduling policy values as defined on Darwin, for use with the sched_* and
    /// pthread_*schedparam calls.
    /// </summary>
    public const int SCHED_FIFO = 4;
    public const int SCHED_RR = 2;
    public const int SCHED_OTHER = 1;

    [LibraryImport(LibSystem)]
    public static partial int pthread_from_mach_thread_np(int machThread);

    [LibraryImport(LibPThreadLibrary, StringMarshalling = StringMarshalling.Utf8)]
    public static partial int pthread_getname_np(int pthread, IntPtr name, nint len);

    /// <summary>
    /// The same entry point as the public binding above, but returning a pointer-sized handle, so a
    /// pthread_t is not cut down to 32 bits.
    /// </summary>
    [LibraryImport(LibSystem, EntryPoint = "pthread_from_mach_thread_np")]
    private static partial nint pthread_from_mach_thread_np_ptr(int machThread);

    [LibraryImport(LibPThreadLibrary, EntryPoint = "pthread_getname_np")]
    private static partial int pthread_getname_np_ptr(nint pthread, IntPtr name, nint len);

    [LibraryImport(LibPThreadLibrary)]
    public static partial nint pthread_self();

    [LibraryImport(LibPThreadLibrary)]
    public static partial int sched_get_priority_min(int policy);

    [LibraryImport(LibPThreadLibrary)]
    public static partial int sched_get_priority_max(int policy);

    /// <summary>
    /// Darwin's pthread_setname_np names only the calling thread, so it takes just the name.
    /// </summary>
    [LibraryImport(LibPThreadLibrary, StringMarshalling = StringMarshalling.Utf8)]
    internal static partial int pthread_setname_np(string name);

    public static string? GetThreadName(int pthread)
    {
        // A handle of 0 is treated as no thread, and no buffer is allocated.
        if (pthread == 0) return null;
        IntPtr ptr = Marshal.AllocHGlobal(256);
        try
        {
            if (pthread_getname_np(pthread, ptr, 256) == 0)
            {
                return Marshal.PtrToStringAnsi(ptr);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return null;
    }

    public static string? GetThreadNameFromMachThread(int machThread)
    {
        // Returns 0 when the port does not correspond to a pthread, and null is returned in that
        // case.
        nint pthread = pthread_from_mach_thread_np_ptr(machThread);
        if (pthread == 0) return null;
        return GetThreadNamePtr(pthread);
    }

    private static string? GetThreadNamePtr(nint pthread)
    {
        IntPtr ptr = Marshal.AllocHGlobal(256);
        try
        {
            if (pthread_getname_np_ptr(pthread, ptr, 256) == 0)
            {
                return Marshal.PtrToStringAnsi(ptr);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return null;
    }

    [LibraryImport(LibPThreadLibrary)]
    public static partial int pthread_getschedparam(nint thread, out int policy, ref SchedParam param);

    [LibraryImport(LibPThreadLibrary)]
    public static partial int pthread_setschedparam(nint thread, int policy, ref SchedParam param);
}
