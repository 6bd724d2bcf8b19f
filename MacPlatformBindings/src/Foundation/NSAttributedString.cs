using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Represents an immutable string of text with ranges of associated attributes.
/// </summary>
public class NSAttributedString : NSObject
{
    private static readonly Selector _initWithString = new("initWithString:");
    private static readonly Selector _initWithStringAttributes = new("initWithString:attributes:");
    private static readonly Selector _initWithAttributedString = new("initWithAttributedString:");
    private static readonly Selector _string = new("string");
    private static readonly Selector _length = new("length");
    private static readonly Selector _size = new("size");
    private static readonly Selector _drawInRect = new("drawInRect:");

    /// <summary>
    /// Initializes a new instance with the specified string.
    /// </summary>
    public NSAttributedString(string text)
    {
        // This is a two-step alloc/init. The handle returned by init is stored, not the alloc
        // result.
        nint instance = ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSAttributedString, Selectors.Alloc);
        // A null text becomes an empty string. The temporary NSString is disposed when the
        // constructor returns, after init has received it.
        using var nsString = new NSString(text ?? string.Empty);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(instance, _initWithString, nsString.Handle);
    }

    /// <summary>
    /// Initializes a new instance with the specified string and attributes.
    /// </summary>
    public NSAttributedString(string text, NSDictionary attributes)
    {
        nint instance = ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSAttributedString, Selectors.Alloc);
        using var nsString = new NSString(text ?? string.Empty);
        // A null attributes dictionary is sent as a nil pointer.
        Handle = ObjCRuntime.objc_msgSend_IntPtr(instance, _initWithStringAttributes, nsString.Handle, attributes?.Handle ?? IntPtr.Zero);
    }

    /// <summary>
    /// Initializes a wrapper around an existing handle.
    /// </summary>
    protected internal NSAttributedString(nint handle, bool ownsHandle = true)
        : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Factory method to wrap an existing handle.
    /// </summary>
    public static NSAttributedString? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero)
            return null;
        return new NSAttributedString(handle, ownsHandle);
    }

    /// <summary>
    /// Gets the underlying string as a .NET string.
    /// </summary>
    public string? String
    {
        get
        {
            // A zero handle yields null instead of sending a message to nil.
            if (Handle == IntPtr.Zero) return null;

            var nsString = ObjCRuntime.objc_msgSend_IntPtr(Handle, _string);
            return NSString.ToManaged(nsString);
        }
    }

    /// <summary>
    /// Gets the length of the string.
    /// </summary>
    public nint Length
    {
        get
        {
            if (Handle == IntPtr.Zero) return 0;
            // Counts UTF-16 code units, the same unit as .NET string.Length.
            return ObjCRuntime.objc_msgSend_nint(Handle, _length);
        }
    }

    /// <summary>
    /// Gets the bounding size of the string.
    /// </summary>
    public CGSize Size
    {
        get
        {
            // A zero handle gives CGSize.Empty rather than a runtime call.
            if (Handle == IntPtr.Zero) return CGSize.Empty;
            return ObjCRuntime.objc_msgSend_CGSize(Handle, _size);
        }
    }

    /// <summary>
    /// Draws the string in the specified rectangle.
    /// </summary>
    public void DrawInRect(CGRect rect)
    {
        // Does nothing on a zero handle.
        if (Handle != IntPtr.Zero)
            ObjCRuntime.objc_msgSend_void_CGRect(Handle, _drawInRect, rect);
    }
}

/// <summary>
/// A mutable attributed string.
/// </summary>
public class NSMutableAttributedString : NSAttributedString
{
    /// <summary>
    /// The base class field of the same name is private, so it is declared again here. Both resolve
    /// to the same handle through the selector cache.
    /// </summary>
    private static readonly Selector _initWithAttributedString = new("initWithAttributedString:");
    private static readonly Selector _addAttributeValueRange = new("addAttribute:value:range:");
    private static readonly Selector _removeAttributeRange = new("removeAttribute:range:");
    private static readonly Selector _applyFontTraitsRange = new("applyFontTraits:range:");
    private static readonly Selector _replaceCharactersInRangeWithString = new("replaceCharactersInRange:withString:");

    /// <summary>
    /// Initializes a new instance with the specified string.
    /// </summary>
    public NSMutableAttributedString(string text)
        : base(IntPtr.Zero, false)
    {
        // The base is chained with a zero, non-owning handle, so its own alloc/init never runs and
        // Handle is assigned here instead.
        nint instance = ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSMutableAttributedString, Selectors.Alloc);
        using var nsString = new NSString(text ?? string.Empty);
        // A new Selector per call still goes through the shared cache, so the name is registered
        // only once.
        Handle = ObjCRuntime.objc_msgSend_IntPtr(instance, new Selector("initWithString:"), nsString.Handle);
    }

    /// <summary>
    /// Initializes a new instance with the specified string and attributes.
    /// </summary>
    public NSMutableAttributedString(string text, NSDictionary attributes)
        : base(IntPtr.Zero, false)
    {
        nint instance = ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSMutableAttributedString, Selectors.Alloc);
        using var nsString = new NSString(text ?? string.Empty);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(instance, new Selector("initWithString:attributes:"), nsString.Handle, attributes?.Handle ?? IntPtr.Zero);
    }

    /// <summary>
    /// Initializes a new instance from another attributed string.
    /// </summary>
    public NSMutableAttributedString(NSAttributedString attributedString)
        : base(IntPtr.Zero, false)
    {
        nint instance = ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSMutableAttributedString, Selectors.Alloc);
        // A null source string is sent as a nil pointer.
        Handle = ObjCRuntime.objc_msgSend_IntPtr(instance, _initWithAttributedString, attributedString?.Handle ?? IntPtr.Zero);
    }

    /// <summary>
    /// Initializes a wrapper around an existing handle.
    /// </summary>
    protected internal NSMutableAttributedString(nint handle, bool ownsHandle = true)
        : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Factory method to wrap an existing handle.
    /// </summary>
    public static new NSMutableAttributedString? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero)
            return null;
        return new NSMutableAttributedString(handle, ownsHandle);
    }

    /// <summary>
    /// Adds an attribute to the string over the specified range.
    /// </summary>
    public void AddAttribute(NSString attributeName, NSObject value, NSRange range)
    {
        // The mutators silently do nothing on a zero handle.
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void_IntPtr_IntPtr_NSRange(Handle, _addAttributeValueRange, attributeName.Handle, value.Handle, range);
    }

    /// <summary>
    /// Adds an attribute to the string over the specified range.
    /// </summary>
    public void AddAttribute(nint attributeName, nint value, NSRange range)
    {
        if (Handle == IntPtr.Zero) return;
        // Raw-handle overload: the caller must keep both objects alive for the duration of the
        // call.
        ObjCRuntime.objc_msgSend_void_IntPtr_IntPtr_NSRange(Handle, _addAttributeValueRange, attributeName, value, range);
    }

    /// <summary>
    /// Removes an attribute from the string over the specified range.
    /// </summary>
    public void RemoveAttribute(NSString attributeName, NSRange range)
    {
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void_IntPtr_NSRange(Handle, _removeAttributeRange, attributeName.Handle, range);
    }

    /// <summary>
    /// Applies font traits to the string over the specified range.
    /// </summary>
    public void ApplyFontTraits(NSFontTraitMask traits, NSRange range)
    {
        if (Handle == IntPtr.Zero) return;
        // The enum is widened through ulong to nuint to match the unsigned mask argument.
        ObjCRuntime.objc_msgSend_void_nuint_NSRange(Handle, _applyFontTraitsRange, (nuint)(ulong)traits, range);
    }
}
