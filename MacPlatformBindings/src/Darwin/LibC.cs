/*
 * Wraps libc calls for sysctl values, per-process file-descriptor limits and address-to-symbol
 * lookup. Each sysctl reader makes the same two calls. The first passes a null buffer to learn the
 * value's size, and the second fills an unmanaged buffer of that size, which is freed in a finally
 * block. On failure the readers return null, 0 or default instead of throwing. The rlimit helpers
 * read the current limits before changing any of them.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace MacPlatformBindings.Darwin;

/// <summary>
/// Bindings to low-level C and UNIX headers.
/// </summary>
public static partial class LibC
{
    private const string LibCLibrary = "libc";

    [LibraryImport(LibCLibrary, EntryPoint = "sysctlbyname", StringMarshalling = StringMarshalling.Utf8, SetLastError = true)]
    internal static partial int sysctlbyname(string name, IntPtr oldp, ref nint oldlenp, IntPtr newp, nint newlen);

    public static string? GetSysctlString(string name)
    {
        nint len = 0;
        // The first call only reports the required length. Both a failed call and a zero length
        // yield null, so no empty allocation is made.
        if (sysctlbyname(name, IntPtr.Zero, ref len, IntPtr.Zero, 0) != 0 || len <= 0) return null;
        IntPtr ptr = Marshal.AllocHGlobal((int)len);
        try
        {
            if (sysctlbyname(name, ptr, ref len, IntPtr.Zero, 0) == 0)
            {
                // Reads up to the first NUL byte. A string value from sysctl is NUL-terminated
                // within the reported length.
                return Marshal.PtrToStringAnsi(ptr);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return null;
    }

    public static long GetSysctlInt64(string name)
    {
        nint len = 0;
        if (sysctlbyname(name, IntPtr.Zero, ref len, IntPtr.Zero, 0) != 0 || len <= 0) return 0;
        IntPtr ptr = Marshal.AllocHGlobal((int)len);
        try
        {
            if (sysctlbyname(name, ptr, ref len, IntPtr.Zero, 0) == 0)
            {
                // The value's width is chosen from the length the kernel reported: 4 bytes are
                // read as an int and widened, and 8 bytes as a long. Any other size falls through
                // and returns 0, so 0 also stands for failure.
                if (len == 4) return Marshal.ReadInt32(ptr);
                if (len == 8) return Marshal.ReadInt64(ptr);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return 0;
    }

    public static T GetSysctlStruct<T>(string name) where T : struct
    {
        nint len = 0;
        if (sysctlbyname(name, IntPtr.Zero, ref len, IntPtr.Zero, 0) != 0 || len <= 0) return default;
        nint ptr = Marshal.AllocHGlobal((int)len);
        try
        {
            if (sysctlbyname(name, ptr, ref len, IntPtr.Zero, 0) == 0)
            {
                // The buffer holds as many bytes as the kernel reported, so T's layout must not
                // need more than that.
                return Marshal.PtrToStructure<T>(ptr);
            }
        }
        finally
        {
            Marshal.FreeHGlobal(ptr);
        }
        return default;
    }

    /// <summary>
    /// Resource numbers passed to getrlimit and setrlimit. Only NOFILE, the open-file limit, is
    /// used in this class.
    /// </summary>
    public static class RLimitResource
    {
        public const int CPU = 0;
        public const int FSIZE = 1;
        public const int DATA = 2;
        public const int STACK = 3;
        public const int CORE = 4;
        public const int AS = 5;
        public const int MEMLOCK = 6;
        public const int NPROC = 7;
        public const int NOFILE = 8;
    }

    /// <summary>
    /// Matches the C struct rlimit: a soft (current) limit and a hard (maximum) limit, each 64 bits
    /// wide.
    /// </summary>
    public struct RLimit
    {
        public ulong rlim_cur;
        public ulong rlim_max;
    }

    [LibraryImport(LibCLibrary, SetLastError = true)]
    public static partial int getrlimit(int resource, ref RLimit rlim);

    [LibraryImport(LibCLibrary, SetLastError = true)]
    public static partial int setrlimit(int resource, ref RLimit rlim);

    public static (ulong Cur, ulong Max) GetFileDescriptorLimits()
    {
        RLimit rl = new();
        if (getrlimit(RLimitResource.NOFILE, ref rl) == 0)
        {
            return (rl.rlim_cur, rl.rlim_max);
        }
        // A failed getrlimit yields (0, 0), which callers cannot tell apart from real zero limits.
        return (0, 0);
    }

    public static bool SetFileDescriptorSoftLimit(ulong softLimit)
    {
        RLimit rl = new();
        // The existing limits are read first so that setrlimit receives the current hard limit
        // unchanged and only the soft limit moves. Raising the soft limit above the hard one makes
        // setrlimit fail, and then false is returned.
        if (getrlimit(RLimitResource.NOFILE, ref rl) != 0) return false;
        rl.rlim_cur = softLimit;
        return setrlimit(RLimitResource.NOFILE, ref rl) == 0;
    }

    /// <summary>
    /// Filled by dladdr. The fields point to the containing image's path, its load base, the
    /// nearest symbol's name and that symbol's address.
    /// </summary>
    public struct DlInfo
    {
        public nint dli_fname;
        public nint dli_fbase;
        public nint dli_sname;
        public nint dli_saddr;
    }

    [LibraryImport("libSystem.B.dylib")]
    public static partial int dladdr(nint addr, ref DlInfo info);

    /// <summary>
    /// Formats an address as "image!symbol + 0xoffset". For example, an address of 0x1010 in
    /// libfoo.dylib, whose nearest symbol sym starts at 0x1000, gives "libfoo.dylib!sym + 0x10". If
    /// dladdr fails or finds no symbol name, the raw address is returned as hex, such as "0x1010".
    /// </summary>
    public static string SymbolicateAddress(nint addr)
    {
        DlInfo info = new();
        if (dladdr(addr, ref info) != 0 && info.dli_sname != IntPtr.Zero)
        {
            string symName = Marshal.PtrToStringAnsi(info.dli_sname) ?? "??";
            // Only the file name of the image path is kept. A missing path leaves an empty image
            // part before the "!".
            string? dylib = info.dli_fname != IntPtr.Zero ? System.IO.Path.GetFileName(Marshal.PtrToStringAnsi(info.dli_fname) ?? "") : "";
            long offset = addr.ToInt64() - info.dli_saddr.ToInt64();
            return $"{dylib}!{symName} + 0x{offset:X}";
        }
        return $"0x{addr.ToInt64():X}";
    }
}
