/*
 * Moves strings between .NET and Foundation. Managed text goes into a new NSString through alloc
 * followed by initWithUTF8String, and NSString handles come back through their UTF8String pointer
 * read with Marshal.PtrToStringUTF8. FromString and the implicit conversions map null to null in
 * both directions, while the string constructor rejects null. Handle-wrapping constructors pass
 * ownsHandle to the base wrapper.
 */
using System.Buffers;
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSString - Immutable character string
/// </summary>
public class NSString : NSObject
{
    private static readonly Selector _initWithUTF8String = new("initWithUTF8String:");
    private static readonly Selector _initWithData = new("initWithData:encoding:");
    private static readonly Selector _UTF8String = new("UTF8String");
    private static readonly Selector _length = new("length");
    private static readonly Selector _stringByAddingPercentEscapesUsingEncoding = new("stringByAddingPercentEscapesUsingEncoding:");

    public NSString() : base()
    {
    }

    protected NSString(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Creates an NSString from a managed string
    /// </summary>
    public NSString(string value) : base(IntPtr.Zero, true)
    {
        // Null is rejected here; FromString and the implicit conversion are the null-tolerant ways
        // in.
        if (value == null) throw new ArgumentNullException(nameof(value));
        
        // Two-step creation: alloc gives an uninitialized object, and the handle kept is whatever
        // init returns.
        var nsStringHandle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSString, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr_string(nsStringHandle, _initWithUTF8String, value);
    }

    public static NSString? FromString(string? value)
    {
        if (value == null) return null;
        return new NSString(value);
    }

    /// <summary>
    /// Creates an NSString from NSData with the specified encoding.
    /// </summary>
    /// <param name="data">The NSData containing the encoded string.</param>
    /// <param name="encoding">The string encoding (e.g. <see cref="NSStringEncoding.UTF8"/>).</param>
    /// <returns>The decoded string, or null if initialization failed.</returns>
    public static NSString? FromData(NSData data, NSStringEncoding encoding)
    {
        // Either a null NSData or a wrapper with no handle gives null without allocating.
        if (data == null || data.Handle == IntPtr.Zero) return null;
        var allocated = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSString, Selectors.Alloc);
        // The encoding enum goes through ulong to nuint to fill the NSUInteger argument.
        var nsStringHandle = ObjCRuntime.objc_msgSend_IntPtr_IntPtr_nuint(allocated, _initWithData, data.Handle, (nuint)(ulong)encoding);
        if (nsStringHandle == IntPtr.Zero) return null;
        // The alloc/init result is wrapped with the default ownsHandle of true.
        return new NSString(nsStringHandle);
    }

    public static NSString? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero) return null;
        return new NSString(handle, ownsHandle);
    }

    public static string? ToManaged(nint nsStringHandle)
    {
        if (nsStringHandle == IntPtr.Zero) return null;
        
        // Use the NSString's UTF8String method directly instead of NSString.stringWithUTF8String:
        var utf8Ptr = ObjCRuntime.objc_msgSend_IntPtr(nsStringHandle, _UTF8String);
        // PtrToStringUTF8 copies the bytes into a managed string, so the result stays valid after
        // the NSString goes away.
        return utf8Ptr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(utf8Ptr);
    }

    public string? Value
    {
        get
        {
            return ToManaged(Handle);
        }
    }

    public nuint Length
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_nuint(Handle, _length);
        }
    }

    public NSString? CreateStringByAddingPercentEscapes(NSStringEncoding encoding)
    {
        if (Handle == IntPtr.Zero) return null;
        var resultPtr = ObjCRuntime.objc_msgSend_IntPtr_nuint(Handle, _stringByAddingPercentEscapesUsingEncoding, (nuint)(ulong)encoding);
        if (resultPtr == IntPtr.Zero) return null;
        // The result is wrapped with ownsHandle false, so disposing it does not release the native
        // string.
        return new NSString(resultPtr, ownsHandle: false);
    }

    public static implicit operator NSString?(string? value) => FromString(value);

    /// <summary>
    /// A null NSString, or one with no handle, converts to a null string.
    /// </summary>
    public static implicit operator string?(NSString? nsString) => nsString?.Value;

    public override string ToString()
    {
        // ToString never returns null; a missing value becomes an empty string.
        return Value ?? string.Empty;
    }
}
