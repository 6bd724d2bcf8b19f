using System;
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// A static byte buffer in memory.
/// Instances are created through the factory methods FromUrl and FromBytes.
/// </summary>
public class NSData : NSObject
{
    private static readonly Selector _dataWithContentsOfURL = new Selector("dataWithContentsOfURL:");
    private static readonly Selector _dataWithBytes = new Selector("dataWithBytes:length:");
    private static readonly Selector _bytes = new Selector("bytes");
    private static readonly Selector _length = new Selector("length");

    /// <summary>
    /// NSData is initialized via class methods (factory methods) or directly wraps a handle.
    /// </summary>
    public NSData()
    {
    }

    /// <summary>
    /// Wraps an existing NSData handle.
    /// </summary>
    protected NSData(nint handle, bool ownsHandle = true)
        : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Creates an NSData instance from the contents of a file specified by its URL.
    /// </summary>
    public static NSData? FromUrl(NSUrl url)
    {
        if (url == null || url.Handle == IntPtr.Zero)
            return null;

        var dataPtr = ObjCRuntime.objc_msgSend_IntPtr(
            (nint)Classes.NSData, _dataWithContentsOfURL, url.Handle);
        if (dataPtr == IntPtr.Zero)
            return null;
        return new NSData(ObjCRuntime.objc_msgSend_IntPtr(dataPtr, Selectors.Retain));
    }

    /// <summary>
    /// Creates an NSData instance from bytes.
    /// </summary>
    public static NSData? FromBytes(byte[] bytes)
    {
        // An empty array returns null, not an empty NSData.
        if (bytes == null || bytes.Length == 0)
            return null;

        // Pinned so the garbage collector cannot move the array while native code reads from its
        // address. It is freed in finally on every path, including a nil result or an exception.
        var pinnedArray = GCHandle.Alloc(bytes, GCHandleType.Pinned);
        try
        {
            // dataWithBytes:length: copies the bytes, so the pin only needs to last for this call.
            var dataPtr = ObjCRuntime.objc_msgSend_IntPtr_IntPtr_nuint(
                (nint)Classes.NSData, _dataWithBytes, pinnedArray.AddrOfPinnedObject(), (nuint)bytes.Length);
            if (dataPtr == IntPtr.Zero)
                return null;
            return new NSData(ObjCRuntime.objc_msgSend_IntPtr(dataPtr, Selectors.Retain));
        }
        finally
        {
            pinnedArray.Free();
        }
    }

    /// <summary>
    /// Gets the length of the data in bytes.
    /// </summary>
    public nuint Length
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            return (nuint)ObjCRuntime.objc_msgSend_nint(Handle, _length);
        }
    }

    /// <summary>
    /// Gets a pointer to the bytes.
    /// </summary>
    public nint Bytes
    {
        get
        {
            if (Handle == IntPtr.Zero) return IntPtr.Zero;
            return ObjCRuntime.objc_msgSend_IntPtr(Handle, _bytes);
        }
    }

    /// <summary>
    /// Converts the NSData to a byte array.
    /// </summary>
    public byte[] ToArray()
    {
        if (Handle == IntPtr.Zero)
            return Array.Empty<byte>();

        // Length is read once and then used for both the allocation and the copy.
        var length = (int)Length;
        if (length == 0)
            return Array.Empty<byte>();

        var result = new byte[length];
        var ptr = Bytes;
        // If the byte pointer is zero, the array stays zero-filled at the reported length.
        if (ptr != IntPtr.Zero)
        {
            Marshal.Copy(ptr, result, 0, length);
        }
        return result;
    }
}
