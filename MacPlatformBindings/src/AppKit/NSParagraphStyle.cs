using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// Represents text alignment options.
/// </summary>
public enum NSTextAlignment
{
    /// <summary>
    /// Text is aligned to the left edge.
    /// </summary>
    Left = 0,
    /// <summary>
    /// Text is aligned to the right edge.
    /// </summary>
    Right = 1,
    /// <summary>
    /// Text is centered.
    /// </summary>
    Center = 2,
    /// <summary>
    /// Text is justified to both edges.
    /// </summary>
    Justified = 3,
    /// <summary>
    /// Text alignment follows the natural direction.
    /// </summary>
    Natural = 4
}

/// <summary>
/// A paragraph style for text formatting.
/// </summary>
public class NSParagraphStyle : NSObject
{
    static readonly Selector _defaultParagraphStyle = new Selector("defaultParagraphStyle");
    static readonly Selector _alignment = new Selector("alignment");
    static readonly Selector _lineBreakMode = new Selector("lineBreakMode");
    static readonly Selector _lineSpacing = new Selector("lineSpacing");
    static readonly Selector _paragraphSpacing = new Selector("paragraphSpacing");

    protected NSParagraphStyle(IntPtr handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// Wraps an existing Objective-C NSParagraphStyle instance.
    /// </summary>
    /// <param name="handle">The native Objective-C object pointer.</param>
    /// <param name="ownsHandle">Whether this instance owns the native handle.</param>
    /// <returns>A wrapper around the given native object pointer, or <c>null</c> if <paramref name="handle"/> is <see cref="IntPtr.Zero"/>.</returns>
    public static NSParagraphStyle? Wrap(IntPtr handle, bool ownsHandle = true) =>
        handle == IntPtr.Zero ? null : new NSParagraphStyle(handle, ownsHandle);

    /// <summary>
    /// Gets the default paragraph style.
    /// </summary>
    public static new NSParagraphStyle Default => _default ??= new NSParagraphStyle(
        ObjCRuntime.objc_msgSend_IntPtr((IntPtr)Classes.NSParagraphStyle, (IntPtr)_defaultParagraphStyle), false);

    /// <summary>
    /// Gets the text alignment.
    /// </summary>
    public new NSTextAlignment Alignment => (NSTextAlignment)ObjCRuntime.objc_msgSend_nint(Handle, (IntPtr)_alignment);

    /// <summary>
    /// Gets the line break mode.
    /// </summary>
    public new NSLineBreakMode LineBreakMode => (NSLineBreakMode)ObjCRuntime.objc_msgSend_nint(Handle, (IntPtr)_lineBreakMode);

    private static NSParagraphStyle? _default;
}

/// <summary>
/// A mutable paragraph style.
/// </summary>
public class NSMutableParagraphStyle : NSParagraphStyle
{
    static readonly Selector _setAlignment = new Selector("setAlignment:");
    static readonly Selector _setLineBreakMode = new Selector("setLineBreakMode:");
    static readonly Selector _setLineSpacing = new Selector("setLineSpacing:");
    static readonly Selector _setParagraphSpacing = new Selector("setParagraphSpacing:");

    public NSMutableParagraphStyle() : base(IntPtr.Zero, true)
    {
        IntPtr allocated = ObjCRuntime.objc_msgSend_IntPtr(
            (IntPtr)Classes.NSMutableParagraphStyle, (IntPtr)Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(allocated, (IntPtr)Selectors.Init);
    }

    protected NSMutableParagraphStyle(IntPtr handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// Wraps an existing Objective-C NSMutableParagraphStyle instance.
    /// </summary>
    /// <param name="handle">The native Objective-C object pointer.</param>
    /// <param name="ownsHandle">Whether this instance owns the native handle.</param>
    /// <returns>A wrapper around the given native object pointer, or <c>null</c> if <paramref name="handle"/> is <see cref="IntPtr.Zero"/>.</returns>
    public static new NSMutableParagraphStyle? Wrap(IntPtr handle, bool ownsHandle = true) =>
        handle == IntPtr.Zero ? null : new NSMutableParagraphStyle(handle, ownsHandle);

    /// <summary>
    /// Gets or sets the text alignment.
    /// </summary>
    public new NSTextAlignment Alignment
    {
        get => base.Alignment;
        set => ObjCRuntime.objc_msgSend_void_nint(Handle, (IntPtr)_setAlignment, (nint)value);
    }

    /// <summary>
    /// Gets or sets the line break mode.
    /// </summary>
    public new NSLineBreakMode LineBreakMode
    {
        get => base.LineBreakMode;
        set => ObjCRuntime.objc_msgSend_void_nint(Handle, (IntPtr)_setLineBreakMode, (nint)value);
    }

    /// <summary>
    /// Sets the line spacing.
    /// </summary>
    public void SetLineSpacing(double spacing)
    {
        ObjCRuntime.objc_msgSend_void_double(Handle, (IntPtr)_setLineSpacing, spacing);
    }

    /// <summary>
    /// Sets the paragraph spacing.
    /// </summary>
    public void SetParagraphSpacing(double spacing)
    {
        ObjCRuntime.objc_msgSend_void_double(Handle, (IntPtr)_setParagraphSpacing, spacing);
    }
}
