/*
 * Registers an Objective-C subclass of NSObject at runtime, once per process. The subclass has a
 * pointer-sized ivar and a shouldPresentNotification method backed by a managed callback. Each
 * managed instance allocates and inits an object of that class and stores a GCHandle to itself in
 * the ivar. SetAsDelegate installs the object as a notification center's delegate, and Dispose
 * frees the GCHandle before base disposal. Registration must finish before the first instance is
 * allocated, which the constructor ensures.
 */
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSObject-derived proxy that implements NSUserNotificationCenterDelegate.
/// It dynamically creates an ObjC class conforming to the protocol and routes
/// delegate calls back to managed code.
/// </summary>
public class NSUserNotificationCenterDelegate : NSObject
{
    private static readonly Selector _shouldPresent = new("userNotificationCenter:shouldPresentNotification:");
    private static readonly Selector _setDelegate = new("setDelegate:");
    /// <summary>
    /// Set by EnsureClassRegistered, which the constructor calls before it reads this field.
    /// </summary>
    private static nint _proxyClass;
    private static bool _classRegistered;
    private const string IvarName = "_managedHandle";
    private static readonly object _classLock = new();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate byte ShouldPresentCallback(nint self, nint cmd, nint center, nint notification);
    /// <summary>
    /// A static reference keeps the delegate reachable so the native function pointer made from it
    /// stays callable.
    /// </summary>
    private static ShouldPresentCallback? _shouldPresentCallback;

    /// <summary>
    /// Keeps this instance alive for the native side until Dispose frees it; instances made through
    /// the protected constructor never allocate it.
    /// </summary>
    private GCHandle _handle;

    public NSUserNotificationCenterDelegate()
    {
        // Registration must come first because the alloc below uses _proxyClass.
        EnsureClassRegistered();

        var allocHandle = ObjCRuntime.objc_msgSend_IntPtr(_proxyClass, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(allocHandle, Selectors.Init);
        // The handle's IntPtr form is written into the ivar, tying the native object to this
        // managed instance.
        _handle = GCHandle.Alloc(this);
        
        ObjCRuntime.object_setInstanceVariable(Handle, IvarName, GCHandle.ToIntPtr(_handle));
    }

    protected NSUserNotificationCenterDelegate(nint handle, bool ownsHandle) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Assigns this delegate to the given NSUserNotificationCenter.
    /// </summary>
    public void SetAsDelegate(NSUserNotificationCenter center)
    {
        if (center.Handle == IntPtr.Zero || Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(center.Handle, _setDelegate, Handle);
    }

    private static void EnsureClassRegistered()
    {
        // Double-checked: the unlocked test skips the lock once registered, and the test inside
        // the lock stops two threads from both creating the class.
        if (_classRegistered) return;
        lock (_classLock)
        {
            if (_classRegistered) return;

            _proxyClass = ObjCRuntime.objc_allocateClassPair(
                Classes.NSObject.Handle, "MacPlatformBindings_NSUserNotificationCenterDelegateProxy", 0);

            // objc_allocateClassPair returns Nil when a class with that name already exists.
            if (_proxyClass == IntPtr.Zero)
            {
                // Class might already exist (re-run scenario)
                _proxyClass = ObjCRuntime.objc_getClass("MacPlatformBindings_NSUserNotificationCenterDelegateProxy");
                if (_proxyClass != IntPtr.Zero)
                {
                    _classRegistered = true;
                    return;
                }
                // No new class and no existing one means the constructor cannot continue.
                throw new InvalidOperationException("Failed to create NSUserNotificationCenterDelegate proxy class");
            }

            // Ivar pointer size for amd64/arm64
            const uint pointerSize = 8;
            // The alignment argument is log2 of the size (3 for 8 bytes), and "^v" is the runtime
            // type encoding for a void pointer.
            ObjCRuntime.class_addIvar(_proxyClass, IvarName, pointerSize, (byte)3, "^v");

            // The static field is assigned before the function pointer is taken so the delegate
            // cannot be collected in between.
            _shouldPresentCallback = ShouldPresentImpl;
            var shouldPresentFp = Marshal.GetFunctionPointerForDelegate(_shouldPresentCallback);
            ObjCRuntime.class_addMethod(_proxyClass, _shouldPresent, shouldPresentFp,
                "B@:@@"); // BOOL, self, cmd, NSUserNotificationCenter*, NSUserNotification*

            // Ivars can only be added before objc_registerClassPair, so this call comes after
            // class_addIvar.
            ObjCRuntime.objc_registerClassPair(_proxyClass);
            _classRegistered = true;
        }
    }

    /// <summary>
    /// All arguments are ignored; the answer is 1 for every notification.
    /// </summary>
    private static byte ShouldPresentImpl(nint self, nint cmd, nint center, nint notification)
    {
        return 1; // YES - always present notifications
    }

    protected override void Dispose(bool disposing)
    {
        // The IsAllocated check makes a second Dispose, or one on an instance without a handle,
        // skip the Free.
        if (_handle.IsAllocated) _handle.Free();
        base.Dispose(disposing);
    }
}
