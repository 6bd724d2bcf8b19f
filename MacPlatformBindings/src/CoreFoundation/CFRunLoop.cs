/*
 * Binds CoreFoundation run-loop functions from the system framework and wraps them in small
 * classes that hold handles. CFRunLoopNative holds the raw P/Invoke entry points and two mode
 * constants, which are read from exported global variables on first use and then cached in static
 * fields. CFRunLoop and CFRunLoopMode only carry native pointers and forward calls to
 * CFRunLoopNative. Neither of them retains or releases the pointer it holds.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace MacPlatformBindings.CoreFoundation;

internal static partial class CFRunLoopNative
{
    private const string CFLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    /// <summary>
    /// Cached CFStringRef values of the mode constants. Zero means not yet resolved, so each getter
    /// resolves its constant once and afterwards just returns the field.
    /// </summary>
    private static nint _commonModes;
    private static nint _defaultMode;

    [LibraryImport(CFLibrary)]
    public static partial nint CFRunLoopGetCurrent();

    [LibraryImport(CFLibrary)]
    public static partial nint CFRunLoopGetMain();

    [LibraryImport(CFLibrary)]
    public static partial void CFRunLoopRun();

    /// <summary>
    /// Returns CoreFoundation's run result code. The flag is marshaled as one byte to match CF's
    /// Boolean type.
    /// </summary>
    [LibraryImport(CFLibrary)]
    public static partial int CFRunLoopRunInMode(nint mode, double seconds, [MarshalAs(UnmanagedType.U1)] bool returnAfterSourceHandled);

    [LibraryImport(CFLibrary)]
    [return: MarshalAs(UnmanagedType.U1)]
    public static partial bool CFRunLoopIsWaiting(nint rl);

    [LibraryImport(CFLibrary)]
    public static partial void CFRunLoopStop(nint rl);

    [LibraryImport(CFLibrary)]
    public static partial void CFRunLoopAddSource (nint rl, nint source, nint mode);

    [LibraryImport(CFLibrary)]
    public static partial void CFRunLoopRemoveSource(nint rl, nint source, nint mode);

    [LibraryImport(CFLibrary)]
    public static partial void CFRunLoopWakeUp(nint rl);

    [LibraryImport(CFLibrary)]
    public static partial void CFRunLoopSourceInvalidate(nint source);

    // --- Mode Accessors ---

    public static nint CommonModes
    {
        get
        {
            if (_commonModes == nint.Zero)
            {
                // GetExport yields the address of the global variable, not the mode string itself,
                // which is why the pointer is read below. The library handle is not kept.
                var lib = NativeLibrary.Load(CFLibrary);
                var ptr = NativeLibrary.GetExport(lib, "kCFRunLoopCommonModes");
                // Dereference pointer-to-pointer (double indirection)
                _commonModes = Marshal.ReadIntPtr(ptr);
                // Logged only when the constant is first resolved, since later calls return the
                // cached field.
                Console.WriteLine($"[CFRunLoop] Loaded CommonModes: 0x{_commonModes:X}");
            }

            return _commonModes;
        }
    }

    public static nint DefaultMode
    {
        get
        {
            if (_defaultMode == nint.Zero)
            {
                var lib = NativeLibrary.Load(CFLibrary);
                var ptr = NativeLibrary.GetExport(lib, "kCFRunLoopDefaultMode");
                _defaultMode = Marshal.ReadIntPtr(ptr);
                Console.WriteLine($"[CFRunLoop] Loaded DefaultMode: 0x{_defaultMode:X}");
            }

            return _defaultMode;
        }
    }
}

/// <summary>
/// Wrapper for CFRunLoop
/// </summary>
public class CFRunLoop
{
    public nint Handle { get; }

    /// <summary>
    /// Private, so instances come only from Current and Main. Handles from the Get functions are
    /// not owned, so nothing is released.
    /// </summary>
    private CFRunLoop(nint handle)
    {
        Handle = handle;
    }

    public static CFRunLoop Current => new(CFRunLoopNative.CFRunLoopGetCurrent());

    public static CFRunLoop Main => new(CFRunLoopNative.CFRunLoopGetMain());

    public static CFRunLoopMode ModeDefault => new(CFRunLoopNative.DefaultMode);

    /// <summary>
    /// CFRunLoopRun takes no loop argument, so this runs the calling thread's run loop whatever
    /// Handle holds.
    /// </summary>
    public void Run() => CFRunLoopNative.CFRunLoopRun();

    public void Stop() => CFRunLoopNative.CFRunLoopStop(Handle);

    public void WakeUp() => CFRunLoopNative.CFRunLoopWakeUp(Handle);

    public void RemoveSource(CFRunLoopSource source, CFRunLoopMode mode)
    {
        CFRunLoopNative.CFRunLoopRemoveSource(Handle, source.Handle, mode.Handle);
    }
}

/// <summary>
/// Represents a CFRunLoopMode (typically a CFString)
/// </summary>
public class CFRunLoopMode
{
    public nint Handle { get; }

    public CFRunLoopMode(nint handle)
    {
        Handle = handle;
    }
}
