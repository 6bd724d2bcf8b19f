using System;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// Represents data in a buffer used to convert data between Objective-C and .NET,
/// helps the marshaller by tracking the buffer and holding a reference to the underlying garbage
/// collected array of bytes.
/// </summary>
public class CFDataBuffer : IDisposable
{
    private readonly byte[] _buffer;
    private CFData? _data;

    /// <summary>
    ///  Creates a CFData from the pinned buffer.
    /// </summary>
    public unsafe CFDataBuffer(byte[] buffer)
    {
        _buffer = buffer;
        // The array is pinned only inside this block; the pointer must not be kept after it.
        fixed (byte* ptr = buffer)
        {
            _data = CFData.FromData((nint)ptr, buffer.Length);
        }
    }
    
    public CFDataBuffer(nint ptr)
    {
        _data = new CFData(ptr, false);
        _buffer = _data.GetBuffer();
    }
    
    /// <summary>
    /// Gets the raw handle for this object.
    /// </summary>
    public nint Handle => _data?.Handle ?? IntPtr.Zero;

    /// <summary>
    /// Gets the underlying data.
    /// </summary>
    public byte[] Data => _buffer;

    /// <summary>
    /// Gets the byte at the specified index.
    /// </summary>
    /// <param name="idx">
    /// The index.
    /// </param>
    public byte this[int idx] => _buffer[idx];
    
    #region IDisposable support

    ~CFDataBuffer()
    {
        Dispose(false);
    }

    /// <inheritdoc cref="IDisposable.Dispose" />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the resources associated with the current instance.
    /// </summary>
    /// <param name="disposing">
    /// <see langword="true"/> if called from the public <see cref="Dispose()"/>; <see langword="false"/> if called from the finalizer.
    /// </param>
    protected virtual void Dispose(bool disposing)
    {
        if (_data != null)
        {
            _data.Dispose();
            // Clearing the field makes repeated Dispose calls no-ops and makes Handle report zero.
            _data = null;
        }
    }
    
    #endregion
}
