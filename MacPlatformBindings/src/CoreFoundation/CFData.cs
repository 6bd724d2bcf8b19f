using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// Immutable byte buffer wrapper for CFData.
/// </summary>
public sealed partial class CFData : IDisposable
{
    private const string CFLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";

    private nint _handle;

    /// <summary>
    /// Gets the raw handle for this object.
    /// </summary>
    public nint Handle => _handle;

    /// <summary>
    /// Wraps an existing CFData. A borrowed handle (<paramref name="owns"/> false) is retained, so
    /// the single release in Dispose balances it.
    /// </summary>
    public CFData(nint handle, bool owns = false)
    {
        if (handle == IntPtr.Zero)
            throw new ArgumentNullException(nameof(handle));

        _handle = handle;
        if (!owns)
            CFObject.CFRetain(_handle);
    }

    /// <summary>
    /// Creates a CFData holding a copy of <paramref name="length"/> bytes at <paramref name="ptr"/>.
    /// </summary>
    public static CFData FromData(nint ptr, int length)
    {
        var handle = CFDataCreate(IntPtr.Zero, ptr, length);
        if (handle == IntPtr.Zero)
            throw new InvalidOperationException("Failed to create CFData");

        // A Create function returns a +1 reference, so the wrapper owns it.
        return new CFData(handle, true);
    }

    /// <summary>
    /// Creates a CFData holding a copy of <paramref name="bytes"/>.
    /// </summary>
    public static unsafe CFData FromBytes(byte[] bytes)
    {
        fixed (byte* ptr = bytes)
        {
            return FromData((nint)ptr, bytes.Length);
        }
    }

    /// <summary>
    /// Copies the bytes of this CFData into a managed array.
    /// </summary>
    public byte[] GetBuffer() => GetBufferForPtr(_handle);

    /// <summary>
    /// Copies the bytes of the CFData at <paramref name="cfDataRef"/> into a managed array.
    /// </summary>
    public static byte[] GetBufferForPtr(nint cfDataRef)
    {
        var buffer = new byte[CFDataGetLength(cfDataRef)];
        if (buffer.Length > 0)
            Marshal.Copy(CFDataGetBytePtr(cfDataRef), buffer, 0, buffer.Length);
        return buffer;
    }

    /// <inheritdoc cref="IDisposable.Dispose" />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~CFData()
    {
        Dispose(false);
    }

    private void Dispose(bool disposing)
    {
        if (_handle != IntPtr.Zero)
        {
            CFObject.CFRelease(_handle);
            _handle = IntPtr.Zero;
        }
    }

    #region Import

    [LibraryImport(CFLibrary)]
    private static partial nint CFDataCreate(nint allocator, nint bytes, nint length);

    [LibraryImport(CFLibrary)]
    private static partial nint CFDataGetLength(nint theData);

    [LibraryImport(CFLibrary)]
    private static partial nint CFDataGetBytePtr(nint theData);

    #endregion
}
