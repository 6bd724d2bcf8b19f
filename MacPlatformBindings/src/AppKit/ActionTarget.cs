using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// Internal callback bridge between AppKit controls and managed code.
/// Wraps an NSObject subclass that responds to a "doAction:" selector.
/// </summary>
internal class ActionTarget : NSObject
{
    // ============================================================
    // Registered class: wraps a managed callback for the selector
    // ============================================================
    
    private static nint _targetClass;
    private static bool _classRegistered;
    
    private delegate void DoActionDel(nint self, nint sel, nint sender);
    private static readonly DoActionDel DoActionCallback = OnDoAction;
    
    private readonly Action _callback;
    private GCHandle _gcHandle;
    
    private static readonly Selector _actionSel = new("doAction:");
    public static nint ActionSelector => _actionSel.Handle;
    
    private static readonly Dictionary<nint, ActionTarget> _targets = new();
    
    private ActionTarget(nint handle, Action callback) : base(handle, ownsHandle: true)
    {
        _callback = callback;
        _targets[handle] = this;
        _gcHandle = GCHandle.Alloc(this);
    }
    
    /// <summary>
    /// Create an ActionTarget instance with a managed callback.
    /// </summary>
    public static ActionTarget Create(Action callback)
    {
        EnsureClassRegistered();
        var allocatedHandle = ObjCRuntime.objc_msgSend_IntPtr(_targetClass, (nint)Selectors.Alloc);
        var handle = ObjCRuntime.objc_msgSend_IntPtr(allocatedHandle, (nint)Selectors.Init);
        return new ActionTarget(handle, callback);
    }
    
    private static void EnsureClassRegistered()
    {
        if (_classRegistered) return;
        
        var super = ObjCRuntime.objc_getClass("NSObject");
        _targetClass = ObjCRuntime.objc_allocateClassPair(super, "ManagedActionTarget", 0);
        
        // Add doAction: method
        var actionSel = ObjCRuntime.sel_registerName("doAction:");
        var imp = Marshal.GetFunctionPointerForDelegate<DoActionDel>(DoActionCallback);
        ObjCRuntime.class_addMethod(_targetClass, actionSel, imp, "v@:@");
        // Keep the function pointer alive - GC must not collect
        GC.KeepAlive(DoActionCallback);
        
        ObjCRuntime.objc_registerClassPair(_targetClass);
        _classRegistered = true;
    }
    
    private static void OnDoAction(nint self, nint sel, nint sender)
    {
        // Find the ActionTarget instance by the self pointer
        if (_targets.TryGetValue(self, out var target))
        {
            try
            {
                target._callback();
            }
            catch (Exception ex)
            {
                NSObject.UnhandledCallbackException?.Invoke(ex, "ActionTarget.doAction");
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (Handle != nint.Zero)
        {
            _targets.Remove(Handle);
            if (_gcHandle.IsAllocated)
                _gcHandle.Free();
        }
        base.Dispose(disposing);
    }
}
