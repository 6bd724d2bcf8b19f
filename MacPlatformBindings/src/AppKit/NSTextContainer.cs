/*
 * Wraps an AppKit text container, the area a layout manager lays text into, created either with a
 * given size or with the plain init. Size and LineFragmentPadding pass straight to the native
 * getter and setter when Handle is nonzero. With a zero Handle the getters return CGSize.Empty or
 * 0 and the setters do nothing.
 */
using System;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// An AppKit class defining the layout area for text.
/// </summary>
public class NSTextContainer : NSObject
{
    private static readonly Selector _initWithSize = new Selector("initWithSize:");
    private static readonly Selector _size = new Selector("size");
    private static readonly Selector _setSize = new Selector("setSize:");
    private static readonly Selector _lineFragmentPadding = new Selector("lineFragmentPadding");
    private static readonly Selector _setLineFragmentPadding = new Selector("setLineFragmentPadding:");
    
    public NSTextContainer(CGSize size)
    {
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSTextContainer, Selectors.Alloc);
        // initWithSize: is sent to the allocated object in place of init, so the container starts
        // out with the given size.
        Handle = ObjCRuntime.objc_msgSend_IntPtr_CGSize(alloc, _initWithSize, size);
    }
    
    public NSTextContainer()
    {
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSTextContainer, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(alloc, Selectors.Init);
    }
    
    protected NSTextContainer(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }
    
    public CGSize Size
    {
        get => Handle != IntPtr.Zero ? ObjCRuntime.objc_msgSend_CGSize(Handle, _size) : CGSize.Empty;
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_CGSize(Handle, _setSize, value); }
    }
    
    public double LineFragmentPadding
    {
        // The padding is read and written as a double, matching the 64-bit CGFloat of the native
        // property.
        get => Handle != IntPtr.Zero ? ObjCRuntime.objc_msgSend_double(Handle, _lineFragmentPadding) : 0;
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_double(Handle, _setLineFragmentPadding, value); }
    }
}
