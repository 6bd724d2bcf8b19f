/*
 * Wraps an AppKit text storage, the attributed text that layout managers lay out. The constructor
 * initializes a new native storage from an attributed string. AddLayoutManager and
 * RemoveLayoutManager attach or detach a layout manager, and both skip the native send when either
 * wrapper fails IsUsable.
 */
using System;
using System.Runtime.InteropServices;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// An AppKit class representing mutable attributed text.
/// </summary>
public class NSTextStorage : NSObject
{
    private static readonly Selector _initWithAttributedString = new Selector("initWithAttributedString:");
    private static readonly Selector _addLayoutManager = new Selector("addLayoutManager:");
    private static readonly Selector _removeLayoutManager = new Selector("removeLayoutManager:");
    
    public NSTextStorage(NSAttributedString attributedString)
    {
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSTextStorage, Selectors.Alloc);
        // A null attributedString sends a nil argument to initWithAttributedString:.
        Handle = ObjCRuntime.objc_msgSend_IntPtr(alloc, _initWithAttributedString,
            attributedString?.Handle ?? IntPtr.Zero);
    }
    
    protected NSTextStorage(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }
    
    public void AddLayoutManager(NSLayoutManager layoutManager)
    {
        // The text storage notifies its attached layout managers of edits, so a layout manager
        // reflects this text only after it has been added here.
        if (this.IsUsable() && layoutManager.IsUsable())
            ObjCRuntime.objc_msgSend_void(Handle, _addLayoutManager, layoutManager.SafeHandle());
    }
    
    public void RemoveLayoutManager(NSLayoutManager layoutManager)
    {
        if (this.IsUsable() && layoutManager.IsUsable())
            ObjCRuntime.objc_msgSend_void(Handle, _removeLayoutManager, layoutManager.SafeHandle());
    }
}
