/*
 * Wraps an AppKit layout manager. The constructor allocates and initializes a native instance, and
 * AddTextContainer attaches a text container. The two queries then ask for the glyph range and the
 * used rectangle of a container that is already attached. Every call first checks both wrappers
 * with IsUsable, and when either check fails it skips the native message and returns NSRange.Zero
 * or CGRect.Empty.
 */
using System;
using System.Runtime.InteropServices;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// An AppKit class that manages glyphs and layout.
/// </summary>
public class NSLayoutManager : NSObject
{
    private static readonly Selector _addTextContainer = new Selector("addTextContainer:");
    private static readonly Selector _removeTextContainerAtIndex = new Selector("removeTextContainerAtIndex:");
    private static readonly Selector _glyphRangeForTextContainer = new Selector("glyphRangeForTextContainer:");
    private static readonly Selector _usedRectForTextContainer = new Selector("usedRectForTextContainer:");
    
    public NSLayoutManager()
    {
        // alloc and init are sent as two steps, and the pointer returned by init is the one kept,
        // since init may return a different object than alloc.
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSLayoutManager, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(alloc, Selectors.Init);
    }
    
    protected NSLayoutManager(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }
    
    public void AddTextContainer(NSTextContainer textContainer)
    {
        if (this.IsUsable() && textContainer.IsUsable())
            ObjCRuntime.objc_msgSend_void(Handle, _addTextContainer, textContainer.SafeHandle());
    }
    
    public NSRange GetGlyphRange(NSTextContainer textContainer)
    {
        if (!this.IsUsable() || !textContainer.IsUsable()) return NSRange.Zero;
        return ObjCRuntime.objc_msgSend_NSRange(Handle, _glyphRangeForTextContainer, textContainer.SafeHandle());
    }
    
    public CGRect GetUsedRect(NSTextContainer textContainer)
    {
        if (!this.IsUsable() || !textContainer.IsUsable()) return CGRect.Empty;
        return ObjCRuntime.objc_msgSend_CGRect_IntPtr(Handle, _usedRectForTextContainer, textContainer.SafeHandle());
    }
}
