/*
 * Registers, once per process, an NSObject subclass that implements the notification center's
 * will-present method. Each native instance is tied to its managed wrapper by a pinned GCHandle
 * stored in an instance variable, and Dispose frees that handle. The native method answers by
 * calling its completion block directly with a fixed option mask.
 */
using System;
using System.Runtime.InteropServices;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.UserNotifications;

public class UNUserNotificationCenterDelegate : NSObject
{
    private static readonly Selector _willPresentNotification = new("userNotificationCenter:willPresentNotification:withCompletionHandler:");

    private static nint _proxyClass = IntPtr.Zero;
    private static bool _classRegistered = false;
    private const string IvarName = "_managedHandle";
    private static readonly object _classLock = new object();

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void BlockInvokeDelegate(IntPtr block, ulong options);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void WillPresentCallback(nint self, nint cmd, nint center, 
        nint notification, nint completionHandler);

    private static WillPresentCallback? _willPresentCallback = null;

    private GCHandle _handle;

    public UNUserNotificationCenterDelegate()
    {
        EnsureClassRegistered();
        
        nint allocPtr = ObjCRuntime.objc_msgSend_IntPtr(_proxyClass, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(allocPtr, Selectors.Init);
    
        _handle = GCHandle.Alloc(this);
        // Storing the GCHandle pointer in the ivar ties the native proxy to this managed object,
        // and the pin holds until Dispose frees it.
        ObjCRuntime.object_setInstanceVariable(Handle, IvarName, GCHandle.ToIntPtr(_handle));
    }

    protected UNUserNotificationCenterDelegate(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }

    private static void EnsureClassRegistered()
    {
        if (_classRegistered) return;
        
        lock(_classLock)
        {
            if (_classRegistered) return;

            _proxyClass = ObjCRuntime.objc_allocateClassPair(
                Classes.NSObject.Handle,
                "MacPlatformBindings_UNUserNotificationCenterDelegateProxy",
                0);
            
            // Allocation returns zero when a class with this name already exists in the process,
            // and in that case the existing class is looked up and reused.
            if (_proxyClass == IntPtr.Zero)
            {
                _proxyClass = ObjCRuntime.objc_getClass("MacPlatformBindings_UNUserNotificationCenterDelegateProxy");
                if (_proxyClass != IntPtr.Zero) { _classRegistered = true; return; }
            
                throw new InvalidOperationException("Failed to create UNUserNotificationCenterDelegate proxy class");
            }
            
            // Adds an 8-byte ivar with alignment 2^3 = 8 and the type encoding ^v, a void pointer,
            // which is sized for the GCHandle pointer.
            ObjCRuntime.class_addIvar(_proxyClass, IvarName, 8, 3, "^v");

            // Keeping the delegate in a static field keeps valid the function pointer registered
            // as the method implementation.
            _willPresentCallback = WillPresentImpl;
            nint willPresentImp = Marshal.GetFunctionPointerForDelegate(_willPresentCallback);
            ObjCRuntime.class_addMethod(_proxyClass, _willPresentNotification, willPresentImp, "v@:@@@?");
            
            ObjCRuntime.objc_registerClassPair(_proxyClass);
            _classRegistered = true;
        }
    }

    private static void WillPresentImpl(nint self, nint cmd, nint center, 
        nint notification, nint completionHandler)
    {
        try
        {
            if (completionHandler != IntPtr.Zero)
            {
                // A block's invoke pointer comes after the 8-byte isa and two 4-byte ints, so on
                // 64-bit it is read at offset 16.
                nint invokePtr = Marshal.ReadIntPtr(completionHandler, 16);
        
                if (invokePtr != IntPtr.Zero)
                {
                    var invoke = Marshal.GetDelegateForFunctionPointer<BlockInvokeDelegate>(invokePtr);
                    // Following the Blocks ABI, the block is passed as its own first argument,
                    // followed by option mask 14 (bits 1 to 3 set).
                    invoke(completionHandler, 0b1110);
                }
            }
        }
        catch
        {
            // Silently fail
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Instances made through the protected constructor never allocate the handle, and this
        // check keeps Dispose from freeing a handle that was never allocated.
        if(_handle.IsAllocated)
            _handle.Free();
        
        base.Dispose(disposing);
    }
}
