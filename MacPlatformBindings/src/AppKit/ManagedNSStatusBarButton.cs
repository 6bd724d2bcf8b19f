/*
 * Gives an existing NSStatusBarButton separate single-click and double-click callbacks. It does
 * this by switching the button's class to a subclass, registered once at run time, whose
 * mouseDown: is a managed method. Handlers are kept in a static dictionary keyed by the native
 * handle, and OnMouseDown finds them through self. A single press is held back for the system
 * double-click interval and is dropped if a second press arrives first.
 */
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;
using static MacPlatformBindings.ObjectiveC.ObjCRuntime;

namespace MacPlatformBindings.AppKit;

internal static class ManagedNSStatusBarButton
{
    static readonly Selector _mouseDownSel = new("mouseDown:");
    static readonly Selector _clickCount = new("clickCount");

    static nint _classHandle;
    static bool _classRegistered;

    // Per-instance handler storage
    static readonly Dictionary<nint, ButtonHandlers> _handlers = new();

    public static void AttachTo(NSStatusBarButton button, System.Action onSingleClick, System.Action onDoubleClick)
    {
        EnsureClassRegistered();

        // object_setClass swaps the isa, turning the existing instance into our subclass.
        object_setClass(button.Handle, _classHandle);

        // Attaching again to the same button replaces its earlier handlers.
        _handlers[button.Handle] = new ButtonHandlers
        {
            OnSingle = onSingleClick,
            OnDouble = onDoubleClick
        };
    }

    // --- Subclass registration ---

    static void EnsureClassRegistered()
    {
        if (_classRegistered) return;

        _classHandle = objc_allocateClassPair(objc_getClass("NSStatusBarButton"), "ManagedNSStatusBarButton", 0);

        // Add our mouseDown: override
        var mouseDownPtr = Marshal.GetFunctionPointerForDelegate<MouseDownDelegate>(_mouseDownCallback);
        class_addMethod(_classHandle, _mouseDownSel.Handle, mouseDownPtr, "v@:@");
        GC.KeepAlive(_mouseDownCallback); // prevent GC collecting the delegate

        objc_registerClassPair(_classHandle);
        _classRegistered = true;
    }

    // --- Override implementation ---

    delegate void MouseDownDelegate(nint self, nint sel, nint theEvent);

    static void OnMouseDown(nint self, nint sel, nint theEvent)
    {
        if (theEvent == IntPtr.Zero) return;
        if (!_handlers.TryGetValue(self, out var h)) return;

        // Any press cancels a pending single click. A double click therefore never also fires the
        // single handler.
        h.PendingSingle?.Cancel();
        h.PendingSingle = null;
        var clickCount = (int)objc_msgSend_nint(theEvent, _clickCount);
        if (clickCount >= 2)
        {
            h.OnDouble();
            return;
        }

        var cts = new CancellationTokenSource();
        h.PendingSingle = cts;
        var token = cts.Token;

        // For example, with a 0.5-second interval the delay is 500 ms. A press with clickCount 2
        // at 300 ms cancels the token, and only OnDouble runs.
        Task.Delay((int)(NSEvent.DoubleClickInterval * 1000), token)
            .ContinueWith(t =>
            {
                // A cancelled delay still runs this continuation, so the IsCanceled check is what
                // suppresses the single click. The continuation runs on the captured
                // synchronization context if there is one, otherwise on the thread pool.
                if (!t.IsCanceled) h.OnSingle();
            }, SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Default);
    }

    private class ButtonHandlers
    {
        public required Action OnSingle;
        public required Action OnDouble;
        public CancellationTokenSource PendingSingle;
    }

    /// <summary>
    /// Kept in a static field so the delegate behind the native function pointer stays reachable.
    /// </summary>
    static readonly MouseDownDelegate _mouseDownCallback = OnMouseDown;
}
