/*
 * Exposes an AppKit button cell's background color and text alignment as C# properties by sending
 * Objective-C messages through cached selectors to a handle it does not own. Every accessor checks
 * the handle for zero first, so a zero handle reads as no color or centered alignment and ignores
 * writes.
 */
using MacPlatformBindings.ObjectiveC;

#pragma warning disable CA1707 // Identifiers should not contain underscores

namespace MacPlatformBindings.AppKit;

/// <summary>
/// Wrapper for NSButtonCell.
/// </summary>
public class NSButtonCell : NSObject
{
    internal NSButtonCell(nint handle) : base(handle, ownsHandle: false) { }

    private static readonly Selector _backgroundColor = new("backgroundColor");
    private static readonly Selector _setBackgroundColor = new("setBackgroundColor:");
    private static readonly Selector _alignment = new("alignment");
    private static readonly Selector _setAlignment = new("setAlignment:");

    public NSColor? BackgroundColor
    {
        get
        {
            if (Handle == nint.Zero) return null;
            var result = ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)_backgroundColor);
            // A nil reply becomes null; otherwise the NSColor wraps the returned object without
            // owning it.
            return result != nint.Zero ? new NSColor(result, ownsHandle: false) : null;
        }
        set
        {
            if (Handle != nint.Zero)
                ObjCRuntime.objc_msgSend_void(Handle, (nint)_setBackgroundColor, value?.Handle ?? nint.Zero);
        }
    }

    public NSTextAlignment Alignment
    {
        get => Handle != nint.Zero
            ? (NSTextAlignment)ObjCRuntime.objc_msgSend_nint(Handle, (nint)_alignment)
            : NSTextAlignment.Center;
        set
        {
            if (Handle != nint.Zero)
                ObjCRuntime.objc_msgSend_void_nint(Handle, (nint)_setAlignment, (nint)value);
        }
    }
}
