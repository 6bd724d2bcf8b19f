/*
 * Routes Objective-C notification callbacks to a managed Action. The first construction registers,
 * once per process, a runtime subclass of NSObject that has a pointer-sized instance variable and
 * a handleNotification: method backed by a managed delegate. Each observer allocates and inits an
 * instance of that class, takes a GCHandle to itself, and stores the handle in the instance
 * variable. When the runtime invokes the method, the callback reads that variable back to find the
 * observer and runs its handler. Dispose frees the GCHandle before base disposal.
 */
using System.Runtime.InteropServices;

using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Observes notifications and calls a callback when they occur.
/// </summary>
public class NSNotificationObserver : NSObject
{
    /// <summary>
    /// Shared by all instances; written only while holding _classLock.
    /// </summary>
    private static nint _proxyClass;
    private static bool _classRegistered;
    private const string IvarName = "_managedHandle";

    internal static readonly Selector NotificationSelector = new("handleNotification:");
    private static readonly object _classLock = new();

    /// <summary>
    /// Held in a static field so the delegate behind the native function pointer stays alive.
    /// </summary>
    private static HandleNotificationCallback? _handleNotificationCallback;

    private readonly Action _handler;
    private GCHandle _gcHandle;

    /// <summary>
    /// Initializes a new notification observer.
    /// </summary>
    /// <param name="handler">The handler to invoke when a notification is received.</param>
    public NSNotificationObserver(Action handler)
    {
        this._handler = handler ?? throw new ArgumentNullException(nameof(handler));

        EnsureClassRegistered();

        var allocated = ObjCRuntime.objc_msgSend_IntPtr(_proxyClass, (nint)Selectors.Alloc);
        this.Handle = ObjCRuntime.objc_msgSend_IntPtr(allocated, (nint)Selectors.Init);
        this._gcHandle = GCHandle.Alloc(this);
        ObjCRuntime.object_setInstanceVariable(this.Handle, IvarName, GCHandle.ToIntPtr(this._gcHandle));
    }

    protected NSNotificationObserver(nint handle, bool ownsHandle = true)
        : base(handle, ownsHandle)
    {
        // Wraps an existing handle with a no-op handler; no GCHandle is allocated here.
        this._handler = () => { };
    }

    private static void EnsureClassRegistered()
    {
        // Fast path for the double-checked lock, which skips locking once registration is done.
        if (_classRegistered)
        {
            return;
        }

        lock (_classLock)
        {
            if (_classRegistered)
            {
                return;
            }

            _proxyClass = ObjCRuntime.objc_allocateClassPair(Classes.NSObject.Handle, "MacPlatformBindings_NSNotificationObserverProxy", 0);

            // A zero result means the class name is already taken, so the existing class is looked
            // up and reused.
            if (_proxyClass == IntPtr.Zero)
            {
                _proxyClass = ObjCRuntime.objc_getClass("MacPlatformBindings_NSNotificationObserverProxy");

                if (_proxyClass != IntPtr.Zero)
                {
                    _classRegistered = true;
                    return;
                }

                throw new InvalidOperationException("Failed to create NSNotificationObserver proxy class");
            }

            // Must come before objc_registerClassPair; alignment 3 means 2^3 = 8 bytes, and "^v"
            // encodes a void pointer.
            ObjCRuntime.class_addIvar(_proxyClass, IvarName, (nuint)nint.Size, 3, "^v");

            _handleNotificationCallback = HandleNotificationImpl;
            var handleNotificationImpl = Marshal.GetFunctionPointerForDelegate(_handleNotificationCallback);
            // "v@:@" encodes a void return with self, the selector and one object argument.
            ObjCRuntime.class_addMethod(
                _proxyClass,
                (nint)NotificationSelector,
                handleNotificationImpl,
                "v@:@");

            ObjCRuntime.objc_registerClassPair(_proxyClass);
            _classRegistered = true;
        }
    }

    private static void HandleNotificationImpl(IntPtr self, IntPtr cmd, IntPtr notification)
    {
        try
        {
            // A zero instance variable yields null, so the notification is ignored.
            GetManagedInstance(self)?._handler();
        }
        catch (Exception ex)
        {
            // Exceptions are not allowed back into native code; they are passed to the hook if one
            // is set.
            NSObject.UnhandledCallbackException?.Invoke(ex, "NSNotificationObserver.handleNotification");
        }
    }

    private static NSNotificationObserver? GetManagedInstance(IntPtr self)
    {
        ObjCRuntime.object_getInstanceVariable(self, IvarName, out var ivarValue);

        if (ivarValue == IntPtr.Zero)
        {
            return null;
        }

        var handle = GCHandle.FromIntPtr(ivarValue);
        return handle.Target as NSNotificationObserver;
    }

    protected override void Dispose(bool disposing)
    {
        // The IsAllocated check keeps a second Dispose from freeing the handle twice.
        if (this._gcHandle.IsAllocated)
        {
            this._gcHandle.Free();
        }

        base.Dispose(disposing);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void HandleNotificationCallback(IntPtr self, IntPtr cmd, IntPtr notification);
}
