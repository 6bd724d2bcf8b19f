/*
 * Wraps an AppKit text field used for labels and editable text. Instances come from the alloc/init
 * constructor, from LabelWithString, or from Wrap around an existing handle. Each property maps to
 * a getter and setter selector cached in static fields. Every accessor checks Handle first: when
 * it is zero, getters return null, false or a fixed default, and setters do nothing.
 */
using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// An AppKit class for displaying/editing text.
/// </summary>
public class NSTextField : NSView
{
    /// <summary>
    /// Selectors are created once per type and reused for every message send.
    /// </summary>
    private static readonly Selector _labelWithString = new Selector("labelWithString:");
    private static readonly Selector _stringValue = new Selector("stringValue");
    private static readonly Selector _setStringValue = new Selector("setStringValue:");
    private static readonly Selector _isEditable = new Selector("isEditable");
    private static readonly Selector _setEditable = new Selector("setEditable:");
    private static readonly Selector _isSelectable = new Selector("isSelectable");
    private static readonly Selector _setSelectable = new Selector("setSelectable:");
    private static readonly Selector _isBezeled = new Selector("isBezeled");
    private static readonly Selector _setBezeled = new Selector("setBezeled:");
    private static readonly Selector _isBordered = new Selector("isBordered");
    private static readonly Selector _setBordered = new Selector("setBordered:");
    private static readonly Selector _drawsBackground = new Selector("drawsBackground");
    private static readonly Selector _setDrawsBackground = new Selector("setDrawsBackground:");
    private static readonly Selector _font = new Selector("font");
    private static readonly Selector _setFont = new Selector("setFont:");
    private static readonly Selector _textColor = new Selector("textColor");
    private static readonly Selector _setTextColor = new Selector("setTextColor:");
    private static readonly Selector _backgroundColor = new Selector("backgroundColor");
    private static readonly Selector _setBackgroundColor = new Selector("setBackgroundColor:");
    private static readonly Selector _alignment = new Selector("alignment");
    private static readonly Selector _setAlignment = new Selector("setAlignment:");
    private static readonly Selector _lineBreakMode = new Selector("lineBreakMode");
    private static readonly Selector _setLineBreakMode = new Selector("setLineBreakMode:");
    private static readonly Selector _sizeToFit = new Selector("sizeToFit");
    private static readonly Selector _isHidden = new Selector("isHidden");
    private static readonly Selector _setHidden = new Selector("setHidden:");
    private static readonly Selector _frame = new Selector("frame");
    private static readonly Selector _setFrame = new Selector("setFrame:");
    
    /// <summary>
    /// Passes a zero handle to the base constructor and assigns the alloc/init result afterwards,
    /// so the wrapper owns the native object it creates.
    /// </summary>
    public NSTextField() : base(IntPtr.Zero, true)
    {
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSTextField, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(alloc, Selectors.Init);
    }
    
    /// <summary>
    /// Creates a label with the specified text
    /// </summary>
    public static NSTextField LabelWithString(string text)
    {
        // A null text becomes an empty string, and the temporary NSString is disposed when the
        // method returns, after the native call has used it.
        using var nsString = new NSString(text ?? string.Empty);
        var handle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSTextField, _labelWithString, nsString.Handle);
        // labelWithString: is a convenience constructor that returns an autoreleased object. The
        // explicit retain gives the wrapper, created with ownsHandle true, a reference of its own,
        // so the label outlives the autorelease pool.
        ObjCRuntime.objc_msgSend_IntPtr(handle, Selectors.Retain); // Retain since convenience method returns autoreleased
        return new NSTextField(handle, true);
    }
    
    protected NSTextField(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }
    
    /// <summary>
    /// Gets an NSTextField from a handle
    /// </summary>
    public static new NSTextField? Wrap(nint handle, bool ownsHandle = true)
    {
        // A zero handle yields null instead of a wrapper, so the result of a native getter can be
        // passed in directly; new hides an inherited Wrap so that this one returns NSTextField.
        if (handle == IntPtr.Zero)
            return null;
        return new NSTextField(handle, ownsHandle);
    }
    
    // MARK: - Properties
    
    public string? StringValue
    {
        get
        {
            // With no native object the getter returns null rather than an empty string, so
            // callers can tell a missing field from empty text.
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _stringValue);
            return NSString.ToManaged(strHandle);
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            // Null is sent as an empty string, so setting null clears the text; the temporary
            // NSString is disposed after the send.
            using var nsString = NSString.FromString(value ?? string.Empty);
            ObjCRuntime.objc_msgSend_void(Handle, _setStringValue, nsString?.Handle ?? IntPtr.Zero);
        }
    }
    
    public bool IsEditable
    {
        // The short-circuiting && means the native getter is never sent for a zero Handle, which
        // reads as false.
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _isEditable);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setEditable, value); }
    }
    
    public bool IsSelectable
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _isSelectable);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setSelectable, value); }
    }
    
    public bool IsBezeled
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _isBezeled);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setBezeled, value); }
    }
    
    public bool IsBordered
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _isBordered);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setBordered, value); }
    }
    
    public bool DrawsBackground
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _drawsBackground);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setDrawsBackground, value); }
    }
    
    public bool IsHidden
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _isHidden);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setHidden, value); }
    }
    
    public NSFont? Font
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            // Wrapped with ownsHandle false because a Cocoa getter returns a reference the caller
            // does not own, so the wrapper must not release it.
            return NSFont.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, _font), false);
        }
        set
        {
            if (Handle != IntPtr.Zero)
                ObjCRuntime.objc_msgSend_void(Handle, _setFont, value?.Handle ?? IntPtr.Zero);
        }
    }
    
    public NSColor? TextColor
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            // Wrapped without ownership, the same as Font.
            return NSColor.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, _textColor), false);
        }
        set
        {
            if (Handle != IntPtr.Zero)
                ObjCRuntime.objc_msgSend_void(Handle, _setTextColor, value?.Handle ?? IntPtr.Zero);
        }
    }
    
    public NSColor? BackgroundColor
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            return NSColor.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, _backgroundColor), false);
        }
        set
        {
            if (Handle != IntPtr.Zero)
                ObjCRuntime.objc_msgSend_void(Handle, _setBackgroundColor, value?.Handle ?? IntPtr.Zero);
        }
    }
    
    public NSTextAlignment Alignment
    {
        // The native enum comes back as an integer and is cast to NSTextAlignment; with no native
        // object the getter reports Left.
        get => Handle != IntPtr.Zero ? (NSTextAlignment)ObjCRuntime.objc_msgSend_nint(Handle, _alignment) : NSTextAlignment.Left;
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(Handle, _setAlignment, (nint)value); }
    }
    
    public NSLineBreakMode LineBreakMode
    {
        // Follows the same pattern as Alignment: the value is cast from nint, and ByWordWrapping
        // is returned when Handle is zero.
        get => Handle != IntPtr.Zero ? (NSLineBreakMode)ObjCRuntime.objc_msgSend_nint(Handle, _lineBreakMode) : NSLineBreakMode.ByWordWrapping;
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(Handle, _setLineBreakMode, (nint)value); }
    }
    
    /// <summary>
    /// Resizes to fit the text content
    /// </summary>
    public void SizeToFit()
    {
        // sizeToFit resizes the frame to what the current text and font need, so call it after
        // setting StringValue and Font.
        if (Handle != IntPtr.Zero)
            ObjCRuntime.objc_msgSend_void(Handle, _sizeToFit);
    }
    
    // MARK: - Aliases
    public bool Editable { get => IsEditable; set => IsEditable = value; }
    /// <summary>
    /// Both aliases forward to the Is-prefixed properties, so setting Editable or Bordered makes
    /// the same native call.
    /// </summary>
    public bool Bordered { get => IsBordered; set => IsBordered = value; }
}
