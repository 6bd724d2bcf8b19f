/*
 * Wraps an AppKit tracking area built from a rectangle, option flags, an owner and an optional
 * userInfo pointer. Rect and Options read these values back and return CGRect.Empty or None when
 * Handle is zero.
 */
using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// An AppKit class that defines a tracking area.
/// </summary>
public class NSTrackingArea : NSObject
{
    private static readonly Selector _initWithRect = new Selector("initWithRect:options:owner:userInfo:");
    private static readonly Selector _rect = new Selector("rect");
    private static readonly Selector _options = new Selector("options");
    private static readonly Selector _owner = new Selector("owner");
    
    public NSTrackingArea(CGRect rect, NSTrackingAreaOptions options, NSObject owner, nint userInfo = default)
        : base(CreateHandle(rect, options, owner, userInfo), true)
    {
    }
    
    /// <summary>
    /// CreateHandle is static so it can build the native object inside the base constructor call,
    /// before this instance exists; it runs alloc and the four-argument init together.
    /// </summary>
    private static nint CreateHandle(CGRect rect, NSTrackingAreaOptions options, NSObject owner, nint userInfo)
    {
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSTrackingArea, Selectors.Alloc);
        // The options are widened through ulong to nuint for the NSUInteger parameter, and a null
        // owner is sent as nil.
        return ObjCRuntime.objc_msgSend_IntPtr_CGRect_nuint_IntPtr_IntPtr(
            alloc, _initWithRect, rect, (nuint)(ulong)options, owner?.Handle ?? IntPtr.Zero, userInfo);
    }
    
    protected NSTrackingArea(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }
    
    public CGRect Rect => Handle != IntPtr.Zero ? ObjCRuntime.objc_msgSend_CGRect(Handle, _rect) : CGRect.Empty;
    public NSTrackingAreaOptions Options => Handle != IntPtr.Zero ? (NSTrackingAreaOptions)(ulong)ObjCRuntime.objc_msgSend_nuint(Handle, _options) : NSTrackingAreaOptions.None;
}
