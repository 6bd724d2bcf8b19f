/*
 * Wraps a native AppKit button in a managed object by registering, once, an Objective-C subclass
 * of NSButton whose drawing, mouse, tracking-area and cursor-rect methods call back into managed
 * code. The public constructor allocates from that subclass and records the native pointer in a
 * static map, so each callback finds the managed button for its self pointer, or falls back to the
 * NSButton implementation when there is no entry. A separate action-target object turns the
 * button's action into the Activated event. Dispose removes the map entry, frees the handle and
 * detaches the target before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MacPlatformBindings.CoreGraphics;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;
using static MacPlatformBindings.ObjectiveC.ObjCRuntime;

namespace MacPlatformBindings.AppKit;

public partial class NSButton : NSView
{
    /// <summary>
    /// Runtime subclass built by EnsureButtonClassRegistered; the public constructor allocates from
    /// it, and the super-call helpers start lookup at its superclass.
    /// </summary>
    private static nint _buttonClass;
    /// <summary>
    /// Set only after objc_registerClassPair, so the class pair is allocated and filled once.
    /// </summary>
    private static bool _buttonClassRegistered;
    /// <summary>
    /// Allocated together with the map entry and freed in Dispose.
    /// </summary>
    private GCHandle? _gcHandle;
    /// <summary>
    /// Native object whose action raises Activated; kept so Dispose can detach it from the button
    /// and dispose it.
    /// </summary>
    private NSObject? _actionTarget;

    public event EventHandler? Activated;

    /// <summary>
    /// The base gets a zero handle and Handle is set here once the native object exists;
    /// registration must come before alloc, and callbacks for a handle not yet in the map fall
    /// through to the NSButton behavior.
    /// </summary>
    public NSButton(CGRect frame) : base(IntPtr.Zero, ownsHandle: false)
    {
        EnsureButtonClassRegistered();
        var allocHandle = ObjCRuntime.objc_msgSend_IntPtr(_buttonClass, Selectors.Alloc);
        // initWithFrame: may return a different object than alloc did, so only its result becomes
        // Handle.
        this.Handle = ObjCRuntime.objc_msgSend_IntPtr_CGRect(allocHandle, new Selector("initWithFrame:"), frame);
        RegisterButtonInstance();
        SetupActionTarget();
    }

    /// <summary>
    /// No map entry or action target is set up here, so callbacks for this handle go to super and
    /// Activated is not wired.
    /// </summary>
    protected NSButton(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    private void RegisterButtonInstance()
    {
        // A failed init leaves a zero handle, which is neither mapped nor given a GCHandle.
        if (this.Handle != IntPtr.Zero)
        {
            _buttonInstances[this.Handle] = this;
            _gcHandle = GCHandle.Alloc(this);
        }
    }

    private void SetupActionTarget()
    {
        // If Create returns null, no target or action is set and Activated never fires.
        _actionTarget = ActionTarget.Create(OnActivated);
        if (_actionTarget != null)
        {
            ObjCRuntime.objc_msgSend_void(this.Handle, _setTarget, _actionTarget!.Handle);
            ObjCRuntime.objc_msgSend_void(this.Handle, _setAction, ActionTarget.ActionSelector);
            // Finalization of the target is suppressed; its lifetime ends in Dispose, which first
            // clears the button's target.
            GC.SuppressFinalize(_actionTarget);
        }
    }

    private void OnActivated()
    {
        Activated?.Invoke(this, EventArgs.Empty);
    }

    public string? Title
    {
        get
        {
            // Each property returns a fixed default and each setter does nothing when there is no
            // native object.
            if (this.Handle == IntPtr.Zero) return null;
            return NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(this.Handle, _title));
        }
        set
        {
            if (this.Handle == IntPtr.Zero) return;
            // A null title is sent as an empty string; the temporary NSString is disposed right
            // after the call.
            using var nsTitle = new NSString(value ?? "");
            ObjCRuntime.objc_msgSend_void(this.Handle, _setTitle, nsTitle.Handle);
        }
    }

    public NSAttributedString? AttributedTitle
    {
        get
        {
            if (this.Handle == IntPtr.Zero) return null;
            var textHandle = ObjCRuntime.objc_msgSend_IntPtr(this.Handle, _attributedTitle);
            if (textHandle == IntPtr.Zero) return null;
            // Wrapped with ownsHandle false, since the getter does not hand ownership to the
            // caller.
            return new NSAttributedString(textHandle, ownsHandle: false);
        }
        set
        {
            if (this.Handle == IntPtr.Zero) return;
            // A null value sends nil to setAttributedTitle:.
            ObjCRuntime.objc_msgSend_void(this.Handle, _setAttributedTitle, value?.Handle ?? IntPtr.Zero);
        }
    }

    public NSBezelStyle BezelStyle
    {
        // With no native object this reports Rounded, while Alignment below reports Center.
        get => this.Handle != IntPtr.Zero ? (NSBezelStyle)ObjCRuntime.objc_msgSend_nint(this.Handle, _bezelStyle) : NSBezelStyle.Rounded;
        set { if (this.Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(this.Handle, _setBezelStyle, (nint)value); }
    }

    public bool Bordered
    {
        get => this.Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(this.Handle, _isBordered);
        set { if (this.Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(this.Handle, _setBordered, value); }
    }

    public NSTextAlignment Alignment
    {
        get => this.Handle != IntPtr.Zero ? (NSTextAlignment)ObjCRuntime.objc_msgSend_nint(this.Handle, _alignment) : NSTextAlignment.Center;
        set { if (this.Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(this.Handle, _setAlignment, (nint)value); }
    }

    public NSButtonCell? Cell
    {
        get
        {
            if (this.Handle == IntPtr.Zero) return null;
            var cellHandle = ObjCRuntime.objc_msgSend_IntPtr(this.Handle, _cell);
            return cellHandle != IntPtr.Zero ? new NSButtonCell(cellHandle) : null;
        }
    }

    public nint State
    {
        // The raw native state value is passed through unchanged, and 0 is returned when there is
        // no native object.
        get => this.Handle != IntPtr.Zero ? ObjCRuntime.objc_msgSend_nint(this.Handle, _state) : 0;
        set { if (this.Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(this.Handle, _setState, value); }
    }

    private static void EnsureButtonClassRegistered()
    {
        if (_buttonClassRegistered) return;

        var superClass = ObjCRuntime.objc_getClass("NSButton");
        // Methods can only be added between allocating the class pair and registering it, so all
        // overrides are added before objc_registerClassPair.
        _buttonClass = ObjCRuntime.objc_allocateClassPair(superClass, "ManagedNSButton", 0);

        // Type encodings list return type, self, _cmd and arguments: void, object, selector, then
        // a CGRect of four doubles here, or one object for the mouse events.
        AddButtonMethod("drawRect:", DrawRectCallback, "v@:{CGRect=dddd}");
        AddButtonMethod("mouseUp:", MouseUpCallback, "v@:@");
        AddButtonMethod("mouseDown:", MouseDownCallback, "v@:@");
        AddButtonMethod("mouseEntered:", MouseEnteredCallback, "v@:@");
        AddButtonMethod("mouseExited:", MouseExitedCallback, "v@:@");
        AddButtonMethod("updateTrackingAreas", UpdateTrackingAreasCallback, "v@:");
        AddButtonMethod("resetCursorRects", ResetCursorRectsCallback, "v@:");

        ObjCRuntime.objc_registerClassPair(_buttonClass);
        _buttonClassRegistered = true;
    }

    private static void AddButtonMethod(string selName, Delegate callback, string types)
    {
        var sel = ObjCRuntime.sel_registerName(selName);
        // The native pointer stays valid only while the delegate lives; the static readonly fields
        // keep each delegate for the process, while GC.KeepAlive only covers this call.
        var fp = Marshal.GetFunctionPointerForDelegate(callback);
        ObjCRuntime.class_addMethod(_buttonClass, sel, fp, types);
        GC.KeepAlive(callback);
    }

    /// <summary>
    /// Each signature starts with self and _cmd, matching how the runtime calls a method
    /// implementation.
    /// </summary>
    private delegate void DrawRectDel(nint self, nint sel, CGRect rect);
    private delegate void MouseEventDel(nint self, nint sel, nint theEvent);
    private delegate void VoidDel(nint self, nint sel);

    private static void OnDrawRect(nint self, nint sel, CGRect rect)
    {
        // Reflection decides per call: if the public DrawRect found on the runtime type is
        // declared by NSButton itself, the native superclass draws; any other result, such as a
        // subclass override or no match, calls DrawRect.
        if (_buttonInstances.TryGetValue(self, out var button))
        {
            var drawRectMethod = button.GetType().GetMethod("DrawRect",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            if (drawRectMethod?.DeclaringType != typeof(NSButton))
                button.DrawRect(rect);
            else
                CallSuper(self, sel, rect);
        }
        else
        {
            // Buttons not in the map, such as wrapped existing handles, keep the native drawing.
            CallSuper(self, sel, rect);
        }
    }

    private static void OnMouseUp(nint self, nint sel, nint theEvent)
    {
        // Call super first so the button handles the pressed → normal state transition
        CallSuperEvent(self, sel, theEvent);
        // The event is wrapped without ownership; the managed handler sees it only after the
        // native handling has returned.
        if (_buttonInstances.TryGetValue(self, out var button))
            button.MouseUp(new NSEvent(theEvent, ownsHandle: false));
    }

    private static void OnMouseDown(nint self, nint sel, nint theEvent)
    {
        // Call super first so the button handles the normal → pressed state transition
        CallSuperEvent(self, sel, theEvent);
        if (_buttonInstances.TryGetValue(self, out var button))
            button.MouseDown(new NSEvent(theEvent, ownsHandle: false));
    }

    private static void OnMouseEntered(nint self, nint sel, nint theEvent)
    {
        // Unlike mouse up and down, a mapped button gets only the managed handler here, and super
        // runs only for unmapped instances.
        if (_buttonInstances.TryGetValue(self, out var button))
            button.MouseEntered(new NSEvent(theEvent, ownsHandle: false));
        else
            CallSuperEvent(self, sel, theEvent);
    }

    private static void OnMouseExited(nint self, nint sel, nint theEvent)
    {
        if (_buttonInstances.TryGetValue(self, out var button))
            button.MouseExited(new NSEvent(theEvent, ownsHandle: false));
        else
            CallSuperEvent(self, sel, theEvent);
    }

    private static void OnUpdateTrackingAreas(nint self, nint sel)
    {
        // As with entered and exited, super is called only when no managed button is mapped to
        // self.
        if (_buttonInstances.TryGetValue(self, out var button))
            button.UpdateTrackingAreas();
        else
            CallSuperVoid(self, sel);
    }

    private static void OnResetCursorRects(nint self, nint sel)
    {
        if (_buttonInstances.TryGetValue(self, out var button))
            button.ResetCursorRects();
        else
            CallSuperVoid(self, sel);
    }

    /// <summary>
    /// Maps native pointers to managed wrappers; entries are added by the public constructor,
    /// removed in Dispose, and hold strong references until then.
    /// </summary>
    private static readonly Dictionary<nint, NSButton> _buttonInstances = new();

    /// <summary>
    /// Static fields keep the delegates behind the native function pointers from being collected.
    /// </summary>
    private static readonly DrawRectDel DrawRectCallback = OnDrawRect;
    private static readonly MouseEventDel MouseUpCallback = OnMouseUp;
    private static readonly MouseEventDel MouseDownCallback = OnMouseDown;
    private static readonly MouseEventDel MouseEnteredCallback = OnMouseEntered;
    private static readonly MouseEventDel MouseExitedCallback = OnMouseExited;
    private static readonly VoidDel UpdateTrackingAreasCallback = OnUpdateTrackingAreas;
    private static readonly VoidDel ResetCursorRectsCallback = OnResetCursorRects;

    /// <summary>
    /// Laid out like the runtime's objc_super: the receiver, then the class where method lookup
    /// starts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct ObjCSuper
    {
        public nint Receiver;
        public nint SuperClass;
    }

    /// <summary>
    /// One import per argument shape, so each super call passes arguments with the matching native
    /// signature.
    /// </summary>
    [LibraryImport("libobjc.A.dylib", EntryPoint = "objc_msgSendSuper")]
    private static partial void objc_msgSendSuper_void(ref ObjCSuper super, nint selector);

    [LibraryImport("libobjc.A.dylib", EntryPoint = "objc_msgSendSuper")]
    private static partial void objc_msgSendSuper_CGRect(ref ObjCSuper super, nint selector, CGRect rect);

    [LibraryImport("libobjc.A.dylib", EntryPoint = "objc_msgSendSuper")]
    private static partial void objc_msgSendSuper_IntPtr(ref ObjCSuper super, nint selector, nint arg);

    private static void CallSuper(nint self, nint sel, CGRect rect)
    {
        // Lookup starts at the superclass of the registered class rather than at self's class, so
        // the call reaches the NSButton implementation instead of landing back in these overrides.
        var superClass = ObjCRuntime.class_getSuperclass(_buttonClass);
        var superStruct = new ObjCSuper { Receiver = self, SuperClass = superClass };
        objc_msgSendSuper_CGRect(ref superStruct, sel, rect);
    }

    private static void CallSuperEvent(nint self, nint sel, nint theEvent)
    {
        var superClass = ObjCRuntime.class_getSuperclass(_buttonClass);
        var superStruct = new ObjCSuper { Receiver = self, SuperClass = superClass };
        objc_msgSendSuper_IntPtr(ref superStruct, sel, theEvent);
    }

    private static void CallSuperVoid(nint self, nint sel)
    {
        var superClass = ObjCRuntime.class_getSuperclass(_buttonClass);
        var superStruct = new ObjCSuper { Receiver = self, SuperClass = superClass };
        objc_msgSendSuper_void(ref superStruct, sel);
    }

    protected override void Dispose(bool disposing)
    {
        // Native cleanup needs the handle, so it runs before base.Dispose; the button's target is
        // set to nil before the action target is disposed, so the button no longer refers to it.
        if (this.Handle != IntPtr.Zero)
        {
            _buttonInstances.Remove(this.Handle);
            _gcHandle?.Free();
            _gcHandle = null;
            if (_actionTarget != null)
                ObjCRuntime.objc_msgSend_void(this.Handle, _setTarget, IntPtr.Zero);
        }
        _actionTarget?.Dispose();
        _actionTarget = null;
        base.Dispose(disposing);
    }

    /// <summary>
    /// Created once when the type initializes and shared by all instances.
    /// </summary>
    private static readonly Selector _title = new("title");
    private static readonly Selector _setTitle = new("setTitle:");
    private static readonly Selector _attributedTitle = new("attributedTitle");
    private static readonly Selector _setAttributedTitle = new("setAttributedTitle:");
    private static readonly Selector _bezelStyle = new("bezelStyle");
    private static readonly Selector _setBezelStyle = new("setBezelStyle:");
    private static readonly Selector _isBordered = new("isBordered");
    private static readonly Selector _setBordered = new("setBordered:");
    private static readonly Selector _alignment = new("alignment");
    private static readonly Selector _setAlignment = new("setAlignment:");
    private static readonly Selector _cell = new("cell");
    private static readonly Selector _target = new("target");
    private static readonly Selector _setTarget = new("setTarget:");
    private static readonly Selector _action = new("action");
    private static readonly Selector _setAction = new("setAction:");
    private static readonly Selector _state = new("state");
    private static readonly Selector _setState = new("setState:");
}
