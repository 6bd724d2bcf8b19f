/*
 * Wraps an AppKit view so that managed subclasses can handle drawing, mouse, tracking-area and
 * cursor-rect events. The first frame-based construction registers a runtime subclass of NSView,
 * ManagedNSView, whose methods point at static delegates in this class. Each view created that way
 * is recorded in a static map from native handle to wrapper. The static callbacks look up the
 * incoming self pointer in that map and forward to the matching virtual method. Views wrapped from
 * an existing handle are not recorded, so native callbacks never reach them. Accessors and methods
 * check for a zero Handle and then return an empty default or do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSView : NSObject
{
    // The selectors
    static readonly Selector _initWithFrame = new("initWithFrame:");
    static readonly Selector _frame = new("frame");
    static readonly Selector _setFrame = new("setFrame:");
    static readonly Selector _bounds = new("bounds");
    static readonly Selector _setBounds = new("setBounds:");
    static readonly Selector _setFrameSize = new("setFrameSize:");
    static readonly Selector _setFrameOrigin = new("setFrameOrigin:");
    static readonly Selector _addSubview = new("addSubview:");
    static readonly Selector _removeFromSuperview = new("removeFromSuperview");
    static readonly Selector _subviews = new("subviews");
    static readonly Selector _superview = new("superview");
    static readonly Selector _window = new("window");
    static readonly Selector _isHidden = new("isHidden");
    static readonly Selector _setHidden = new("setHidden:");
    static readonly Selector _needsDisplay = new("needsDisplay");
    static readonly Selector _setNeedsDisplay = new("setNeedsDisplay:");
    static readonly Selector _setNeedsDisplayInRect = new("setNeedsDisplayInRect:");
    static readonly Selector _display = new("display");
    static readonly Selector _addTrackingArea = new("addTrackingArea:");
    static readonly Selector _removeTrackingArea = new("removeTrackingArea:");
    static readonly Selector _addCursorRect = new("addCursorRect:cursor:");
    static readonly Selector _convertPointFromView = new("convertPoint:fromView:");
    static readonly Selector _convertPointToView = new("convertPoint:toView:");
    static readonly Selector _toolTip = new("toolTip");
    static readonly Selector _setToolTip = new("setToolTip:");
    static readonly Selector _setAppearance = new("setAppearance:");

    // Instance tracking
    private static readonly Dictionary<nint, NSView> _instances = new();
    /// <summary>
    /// Native class pointer for ManagedNSView, set once by EnsureCustomClassRegistered.
    /// _classRegistered marks it as ready so later constructors skip registration.
    /// </summary>
    private static nint _customClass;
    private static bool _classRegistered;

    // Callbacks
    private delegate void DrawRectDelegate(nint self, nint sel, CGRect rect);
    /// <summary>
    /// Each callback delegate lives in a static readonly field for the life of the class, because
    /// the native function pointer AddMethod makes from it is valid only while the delegate is
    /// alive.
    /// </summary>
    private static readonly DrawRectDelegate DrawRectCallback = OnDrawRect;

    /// <summary>
    /// Matches the native method shape for selectors with one object argument: receiver, selector,
    /// then the NSEvent pointer.
    /// </summary>
    private delegate void MouseEventDelegate(nint self, nint sel, nint theEvent);
    private static readonly MouseEventDelegate MouseUpCallback = OnMouseUp;
    private static readonly MouseEventDelegate MouseDownCallback = OnMouseDown;
    private static readonly MouseEventDelegate MouseEnteredCallback = OnMouseEntered;
    private static readonly MouseEventDelegate MouseExitedCallback = OnMouseExited;

    private delegate void VoidDelegate(nint self, nint sel);
    private static readonly VoidDelegate UpdateTrackingAreasCallback = OnUpdateTrackingAreas;
    private static readonly VoidDelegate ResetCursorRectsCallback = OnResetCursorRects;

    // Instance data
    private GCHandle? _prevent_release_handle;

    /// <summary>
    /// Allocates ManagedNSView rather than plain NSView, initialises it with the frame, then
    /// registers it so native callbacks for this handle reach this object. Registration must come
    /// after Handle is set, because Handle is the map key.
    /// </summary>
    public NSView(CGRect frame)
    {
        EnsureCustomClassRegistered();
        var allocHandle = ObjCRuntime.objc_msgSend_IntPtr(_customClass, Selectors.Alloc);
        var handle = ObjCRuntime.objc_msgSend_IntPtr_CGRect(allocHandle, _initWithFrame, frame);
        Handle = handle;
        RegisterInstance();
    }

    /// <summary>
    /// Starts with CGRect.Empty as the frame; size and origin can be set later through Frame,
    /// SetFrameSize or SetFrameOrigin.
    /// </summary>
    public NSView() : this(CGRect.Empty)
    {
    }

    /// <summary>
    /// Wraps an existing native view without registering it, so overrides on a subclass built this
    /// way are never called from native code.
    /// </summary>
    public NSView(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Returns null for a zero handle instead of a wrapper around nothing.
    /// </summary>
    public static NSView Wrap(nint handle, bool ownsHandle = true)
        => handle == IntPtr.Zero ? null : new NSView(handle, ownsHandle);

    /// <summary>
    /// Skipped when init returned zero. A repeated handle overwrites the earlier map entry. The
    /// GCHandle keeps the wrapper reachable alongside the map reference until Dispose frees it.
    /// </summary>
    private void RegisterInstance()
    {
        if (Handle != IntPtr.Zero) {
            _instances[Handle] = this;
            _prevent_release_handle = GCHandle.Alloc(this);
        }
    }

    //
    // Properties
    //
    public CGRect Frame {
        // Returns CGRect.Empty when Handle is zero, and the setter ignores values then; Bounds,
        // Hidden and NeedsDisplay follow the same pattern, with false as their default.
        get => Handle != IntPtr.Zero
            ? ObjCRuntime.objc_msgSend_CGRect(Handle, _frame)
            : CGRect.Empty;
        set {
            if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_CGRect(Handle, _setFrame, value);
        }
    }

    public CGRect Bounds {
        get => Handle != IntPtr.Zero
            ? ObjCRuntime.objc_msgSend_CGRect(Handle, _bounds)
            : CGRect.Empty;
        set {
            if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_CGRect(Handle, _setBounds, value);
        }
    }

    public bool Hidden {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _isHidden);
        set {
            if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setHidden, value);
        }
    }

    public string ToolTip {
        get {
            if (Handle == IntPtr.Zero) return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _toolTip);
            return NSString.ToManaged(h);
        }
        set {
            if (Handle == IntPtr.Zero) return;
            // A null value sends nil, which clears the tooltip. Otherwise a temporary NSString is
            // created and disposed at the end of the setter, after the message has been sent.
            using var s = value == null ? null : NSString.FromString(value);
            ObjCRuntime.objc_msgSend_void(Handle, _setToolTip, s?.Handle ?? IntPtr.Zero);
        }
    }

    public bool NeedsDisplay {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _needsDisplay);
        set {
            if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setNeedsDisplay, value);
        }
    }

    /// <summary>
    /// Builds a new non-owning wrapper on each call rather than looking up _instances, so the
    /// result is a different object from any registered wrapper for the same native view. Returns
    /// null when there is no superview.
    /// </summary>
    public NSView Superview {
        get {
            if (Handle == IntPtr.Zero) return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _superview);
            return Wrap(h, ownsHandle: false);
        }
    }

    /// <summary>
    /// Raw native window pointer, zero when the view has no window or Handle is zero.
    /// </summary>
    public nint WindowHandle => Handle != IntPtr.Zero
        ? ObjCRuntime.objc_msgSend_IntPtr(Handle, _window)
        : IntPtr.Zero;

    /// <summary>
    /// Write-only; a null value sends nil.
    /// </summary>
    public NSAppearance Appearance {
        set {
            if (Handle != IntPtr.Zero)
                ObjCRuntime.objc_msgSend_void(Handle, _setAppearance, value?.Handle ?? IntPtr.Zero);
        }
    }

    //
    // Methods
    //
    public void SetFrameSize(CGSize size)
    {
        if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_CGSize(Handle, _setFrameSize, size);
    }

    public void SetFrameOrigin(CGPoint origin)
    {
        if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_CGPoint(Handle, _setFrameOrigin, origin);
    }

    /// <summary>
    /// Does nothing unless both views pass IsUsable. Once the subview is added, its managed
    /// finalizer is suppressed, so the wrapper is no longer finalized after being handed to the
    /// superview.
    /// </summary>
    public void AddSubview(NSView view)
    {
        if (this.IsUsable() && NSObjectExtensions.IsUsable(view)) {
            ObjCRuntime.objc_msgSend_void(Handle, _addSubview, view.SafeHandle());
            GC.SuppressFinalize(view);
        }
    }

    public void RemoveFromSuperview()
    {
        if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, _removeFromSuperview);
    }

    public void SetNeedsDisplayInRect(CGRect rect)
    {
        if (Handle != IntPtr.Zero)
            ObjCRuntime.objc_msgSend_void_CGRect(Handle, _setNeedsDisplayInRect, rect);
    }

    public void Display()
    {
        if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, _display);
    }

    public void AddTrackingArea(NSTrackingArea area)
    {
        if (this.IsUsable() && NSObjectExtensions.IsUsable(area)) {
            ObjCRuntime.objc_msgSend_void(Handle, _addTrackingArea, area.SafeHandle());
            // As in AddSubview, the tracking area's finalizer is suppressed once the view holds
            // it; RemoveTrackingArea does not restore it.
            GC.SuppressFinalize(area);
        }
    }

    public void RemoveTrackingArea(NSTrackingArea area)
    {
        if (this.IsUsable() && NSObjectExtensions.IsUsable(area))
            ObjCRuntime.objc_msgSend_void(Handle, _removeTrackingArea, area.SafeHandle());
    }

    /// <summary>
    /// Skipped unless both the view and the cursor pass IsUsable.
    /// </summary>
    public void AddCursorRect(CGRect rect, NSCursor cursor)
    {
        if (this.IsUsable() && NSObjectExtensions.IsUsable(cursor))
            ObjCRuntime.objc_msgSend_void_CGRect_IntPtr(Handle, _addCursorRect, rect, cursor.SafeHandle());
    }

    //
    // Overridable methods
    //
    public virtual void DrawRect(CGRect dirtyRect) { }
    /// <summary>
    /// Each mouse override receives a fresh non-owning NSEvent that wraps the native event pointer
    /// for the duration of that callback.
    /// </summary>
    public virtual void MouseUp(NSEvent theEvent) { }
    public virtual void MouseDown(NSEvent theEvent) { }
    public virtual void MouseEntered(NSEvent theEvent) { }
    public virtual void MouseExited(NSEvent theEvent) { }
    public virtual void UpdateTrackingAreas() { }
    public virtual void ResetCursorRects() { }

    //
    // Class registration
    //
    private static void EnsureCustomClassRegistered()
    {
        // Class creation runs once; later calls return here.
        if (_classRegistered) return;

        // Creates an NSView subclass named ManagedNSView with no extra instance storage. Methods
        // must be added before objc_registerClassPair.
        _customClass = ObjCRuntime.objc_allocateClassPair(ObjCRuntime.objc_getClass("NSView"), "ManagedNSView", 0);

        // In these type encodings, v is a void return, @ the receiver and : the selector, followed
        // by an object argument @ or a CGRect struct of four doubles, matching the delegate
        // signatures.
        AddMethod(_customClass, "drawRect:", DrawRectCallback, "v@:{CGRect=dddd}");
        AddMethod(_customClass, "mouseUp:", MouseUpCallback, "v@:@");
        AddMethod(_customClass, "mouseDown:", MouseDownCallback, "v@:@");
        AddMethod(_customClass, "mouseEntered:", MouseEnteredCallback, "v@:@");
        AddMethod(_customClass, "mouseExited:", MouseExitedCallback, "v@:@");
        AddMethod(_customClass, "updateTrackingAreas", UpdateTrackingAreasCallback, "v@:");
        AddMethod(_customClass, "resetCursorRects", ResetCursorRectsCallback, "v@:");

        // The class can only be instantiated after registration, and only then is _classRegistered
        // set.
        ObjCRuntime.objc_registerClassPair(_customClass);
        _classRegistered = true;
    }

    private static void AddMethod(nint cls, string selName, Delegate callback, string types)
    {
        var sel = ObjCRuntime.sel_registerName(selName);
        var imp = Marshal.GetFunctionPointerForDelegate(callback);
        ObjCRuntime.class_addMethod(cls, sel, imp, types);
        // KeepAlive reaches only to the end of this method; the static fields holding the
        // delegates are what keep the function pointers valid afterwards.
        GC.KeepAlive(callback);
    }

    /// <summary>
    /// Native self is the key set by RegisterInstance. For an unknown handle, such as a wrapped or
    /// already disposed view, the call returns without doing anything.
    /// </summary>
    private static void OnDrawRect(nint self, nint sel, CGRect rect)
    {
        if (_instances.TryGetValue(self, out var view))
            view.DrawRect(rect);
    }

    private static void OnMouseUp(nint self, nint sel, nint theEvent)
    {
        if (_instances.TryGetValue(self, out var view))
            view.MouseUp(new NSEvent(theEvent, false));
    }

    private static void OnMouseDown(nint self, nint sel, nint theEvent)
    {
        if (_instances.TryGetValue(self, out var view))
            view.MouseDown(new NSEvent(theEvent, false));
    }

    private static void OnMouseEntered(nint self, nint sel, nint theEvent)
    {
        if (_instances.TryGetValue(self, out var view))
            view.MouseEntered(new NSEvent(theEvent, false));
    }

    private static void OnMouseExited(nint self, nint sel, nint theEvent)
    {
        if (_instances.TryGetValue(self, out var view))
            view.MouseExited(new NSEvent(theEvent, false));
    }

    private static void OnUpdateTrackingAreas(nint self, nint sel)
    {
        if (_instances.TryGetValue(self, out var view)) view.UpdateTrackingAreas();
    }

    private static void OnResetCursorRects(nint self, nint sel)
    {
        if (_instances.TryGetValue(self, out var view)) view.ResetCursorRects();
    }

    /// <summary>
    /// Unregisters the handle so later native callbacks are dropped, and frees the GCHandle so the
    /// wrapper can be collected. Both steps are skipped when Handle is zero, and both run before
    /// base.Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (Handle != IntPtr.Zero) {
            _instances.Remove(Handle);
            if (_prevent_release_handle.HasValue) _prevent_release_handle.Value.Free();
            _prevent_release_handle = null;
        }
        base.Dispose(disposing);
    }
}
