/*
 * Owns one CFRunLoopSource reference. On Dispose it invalidates the source so run loops drop it,
 * then releases that reference.
 */
using System;
using System.Runtime.Versioning;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// Wrapper for CFRunLoopSource
/// </summary>
public class CFRunLoopSource : IDisposable
{
    public nint Handle { get; private set; }
    private bool _disposed = false;

    public CFRunLoopSource(nint handle)
    {
        Handle = handle;
    }

    public void Dispose()
    {
        if (!_disposed && Handle != nint.Zero)
        {
            CFRunLoopNative.CFRunLoopSourceInvalidate(Handle);
            CFObject.CFRelease(Handle);
            // Zeroing the handle and setting the flag make any later Dispose call a no-op.
            Handle = nint.Zero;
            _disposed = true;
        }
    }
}
