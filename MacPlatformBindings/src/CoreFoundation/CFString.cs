/*
 * Wraps a CoreFoundation string handle and releases it on Dispose or finalization. The string
 * constructor creates a UTF-8 CFString that it owns. The handle constructor retains a borrowed
 * handle, so either way the object holds one reference for Dispose to release. ToString and
 * ToManaged first try a direct UTF-8 pointer and otherwise copy into a temporary buffer sized by
 * the maximum UTF-8 size.
 */
using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// Immutable string wrapper for CFString.
/// </summary>
public sealed partial class CFString : IDisposable {
  private const string CFLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

  private nint _handle;
  /// <summary>
  /// Records how the handle arrived; Dispose releases in both cases because borrowed handles are
  /// retained at construction.
  /// </summary>
  private bool _owns;

  public nint Handle => _handle;

  // CoreFoundation interop
  [LibraryImport(CFLibrary, StringMarshalling = StringMarshalling.Utf8)]
  private static partial nint CFStringCreateWithCString(nint allocator, string cStr, CFStringEncoding encoding);

  [LibraryImport(CFLibrary, StringMarshalling = StringMarshalling.Utf8)]
  [return: MarshalAs(UnmanagedType.U1)]
  private static partial bool CFStringGetCString(nint theString, nint buffer, nint bufferSize, CFStringEncoding encoding);

  [LibraryImport(CFLibrary)]
  private static partial nint CFStringGetLength(nint theString);

  [LibraryImport(CFLibrary)]
  private static partial nint CFStringGetCStringPtr(nint theString, CFStringEncoding encoding);

  [LibraryImport(CFLibrary)]
  private static partial nint CFStringGetMaximumSizeForEncoding(nint length, CFStringEncoding encoding);

  /// <summary>
  /// Creates a CFString from a managed string.
  /// </summary>
  public CFString(string value) {
    if (value == null)
      throw new ArgumentNullException(nameof(value));

    // A zero allocator selects the default CoreFoundation allocator.
    _handle = CFStringCreateWithCString(nint.Zero, value, CFStringEncoding.UTF8);
    _owns = true;
  }

  /// <summary>
  /// Wraps an existing CFString handle.
  /// </summary>
  public CFString(nint handle, bool owns = false) {
    if (handle == nint.Zero)
      throw new ArgumentNullException(nameof(handle));

    _handle = handle;
    _owns = owns;

    // This retain balances the CFRelease in Dispose, so the caller's own reference is left
    // untouched.
    if (!owns)
      CFObject.CFRetain(_handle);
  }

  /// <summary>
  /// Gets the length of the string.
  /// </summary>
  public nint Length => CFStringGetLength(_handle);

  /// <summary>
  /// Converts back to a managed string.
  /// </summary>
  public override string ToString() {
    if (_handle == nint.Zero)
      return string.Empty;

    // Returns zero when the string has no directly readable UTF-8 storage, which triggers the
    // copying path below.
    nint ptr = CFStringGetCStringPtr(_handle, CFStringEncoding.UTF8);
    if (ptr != nint.Zero) {
      return Marshal.PtrToStringUTF8(ptr) ?? string.Empty;
    }

    // One extra byte holds the NUL terminator; for example, a maximum encoded size of 15 gives a
    // 16-byte buffer.
    nint bufferSize = CFStringGetMaximumSizeForEncoding(CFStringGetLength(_handle), CFStringEncoding.UTF8) + 1;
    nint buffer = Marshal.AllocHGlobal((int)bufferSize);
    try {
      if (CFStringGetCString(_handle, buffer, bufferSize, CFStringEncoding.UTF8)) {
        return Marshal.PtrToStringUTF8(buffer) ?? string.Empty;
      }
      return string.Empty;
    } finally {
      // Runs on every path, including a failed conversion or an exception, so the buffer never
      // leaks.
      Marshal.FreeHGlobal(buffer);
    }
  }

  /// <summary>
  /// Converts a CFString handle to a managed string.
  /// </summary>
  public static string? ToManaged(nint handle) {
    // Unlike ToString, this returns null rather than an empty string for a zero handle or a failed
    // conversion, and it neither retains nor releases the handle.
    if (handle == nint.Zero)
      return null;

    nint ptr = CFStringGetCStringPtr(handle, CFStringEncoding.UTF8);
    if (ptr != nint.Zero) {
      return Marshal.PtrToStringUTF8(ptr);
    }

    nint bufferSize = CFStringGetMaximumSizeForEncoding(CFStringGetLength(handle), CFStringEncoding.UTF8) + 1;
    nint buffer = Marshal.AllocHGlobal((int)bufferSize);
    try {
      if (CFStringGetCString(handle, buffer, bufferSize, CFStringEncoding.UTF8)) {
        return Marshal.PtrToStringUTF8(buffer);
      }
      return null;
    } finally {
      Marshal.FreeHGlobal(buffer);
    }
  }

  /// <summary>
  /// Releases the reference if Dispose was never called.
  /// </summary>
  ~CFString() {
    Dispose(false);
  }

  public void Dispose() {
    Dispose(true);
    GC.SuppressFinalize(this);
  }

  private void Dispose(bool disposing) {
    if (_handle != nint.Zero) {
      CFObject.CFRelease(_handle);
      // Clearing the handle makes a second Dispose a no-op and makes ToString return an empty
      // string afterwards.
      _handle = nint.Zero;
    }
  }
}
