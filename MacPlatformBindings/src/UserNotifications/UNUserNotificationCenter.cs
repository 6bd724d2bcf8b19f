/*
 * Gives access to the process's notification center and sends it authorization requests,
 * notification requests and a delegate. Current throws unless the main bundle has an identifier
 * and a path ending in .app, then loads the framework, and returns null if the class is still
 * missing. RequestAuthorization builds an Objective-C block by hand in unmanaged memory; the
 * block's invoke pointer leads back to a managed delegate, which forwards the asynchronous answer
 * to the caller's handler.
 */
using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.UserNotifications;

public class UNUserNotificationCenter : NSObject
{
    private static readonly Selector _currentNotificationCenter = new("currentNotificationCenter");
    private static readonly Selector _requestAuthorizationWithOptions = new("requestAuthorizationWithOptions:completionHandler:");
    private static readonly Selector _addNotificationRequest = new("addNotificationRequest:withCompletionHandler:");
    private static readonly Selector _setDelegate = new("setDelegate:");

    [DllImport("libobjc.dylib", EntryPoint = "objc_getClass")]
    private static extern nint objc_getClass(string name);

    protected UNUserNotificationCenter(nint handle, bool ownsHandle) : base(handle, ownsHandle) { }

    public static UNUserNotificationCenter? Current
    {
        get
        {
            var bundle = NSBundle.MainBundle;
            var bundleId = bundle.BundleIdentifier;
            var bundlePath = bundle.BundlePath;

            if (string.IsNullOrEmpty(bundleId) || 
                string.IsNullOrEmpty(bundlePath) || 
                !bundlePath.EndsWith(".app"))
            {
                throw new InvalidOperationException(
                    $"UNUserNotificationCenter requires a valid .app bundle. " +
                    $"BundleId: '{bundleId ?? "null"}', BundlePath: '{bundlePath ?? "null"}'");
            }
            
            // Loading has to come before the lookup, because a class in a framework that is not
            // loaded is not registered with the runtime.
            UserNotificationsFramework.EnsureLoaded();
            
            if (!ObjCClass.TryGet("UNUserNotificationCenter", out var centerClass))
                return null;
            
            nint ptr = ObjCRuntime.objc_msgSend_IntPtr(centerClass, _currentNotificationCenter);
            return FromShared<UNUserNotificationCenter>(ptr);
        }
    }

    private static nint GetNSConcreteGlobalBlock()
    {
        nint framework = NativeLibrary.Load("libobjc.dylib");
        // The address of _NSConcreteGlobalBlock serves as the isa of the hand-built block, which
        // marks it as a global block.
        return NativeLibrary.GetExport(framework, "_NSConcreteGlobalBlock");
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void AuthorizationBlockInvoke(nint block, byte granted, nint error);

    /// <summary>
    /// Holding the delegate in a static field keeps it, and the function pointer handed to native
    /// code, from being collected while the block is outstanding.
    /// </summary>
    private static AuthorizationBlockInvoke? _authBlockCallback;

    /// <summary>
    /// Mirrors the start of the Blocks ABI layout: isa, flags, reserved, invoke and descriptor, in
    /// that order. On 64-bit this puts invoke at offset 8 + 4 + 4 = 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct Block
    {
        public nint isa;
        public int flags;
        public int reserved;
        public nint invoke;
        public nint descriptor;
    }

    public void RequestAuthorization(UNAuthorizationOptions options, Action<bool, string?>? completionHandler = null)
    {
        if (Handle == IntPtr.Zero)
            return;
        
        GCHandle authBlockHandle = default;
        // The lambda captures the local variable authBlockHandle itself, so the Free call sees the
        // handle that is assigned after the lambda is created.
        _authBlockCallback = (block, granted, error) =>
        {
            // The framework calls the block once, so the handle of this request is freed then
            authBlockHandle.Free();

            string? localizedError = null;
            if (error != IntPtr.Zero)
            {
                var descPtr = ObjCRuntime.objc_msgSend_IntPtr(error, new Selector("localizedDescription"));
                localizedError = NSString.ToManaged(descPtr);
            }
            
            completionHandler?.Invoke(granted != 0, localizedError);
        };
        
        authBlockHandle = GCHandle.Alloc(_authBlockCallback);
        
        nint blockIsa = GetNSConcreteGlobalBlock();
        
        // The flags value sets bit 28, which the Blocks ABI defines as the global-block flag,
        // matching the isa chosen above. No descriptor is supplied.
        var blockStruct = new Block
        {
            isa = blockIsa,
            flags = 0x10000000,
            reserved = 0,
            invoke = Marshal.GetFunctionPointerForDelegate(_authBlockCallback),
            descriptor = IntPtr.Zero
        };
        
        // The block is copied into unmanaged memory so that native code gets a stable pointer to
        // it.
        nint blockPtr = Marshal.AllocHGlobal(Marshal.SizeOf<Block>());
        Marshal.StructureToPtr(blockStruct, blockPtr, false);

        ObjCRuntime.objc_msgSend_void_nuint_IntPtr(Handle, _requestAuthorizationWithOptions, (nuint)(ulong)options, blockPtr);
    }

    public void AddNotificationRequest(UNNotificationRequest request)
    {
        if (Handle == IntPtr.Zero || request.Handle == IntPtr.Zero)
            return;
    
        // No completion handler is passed, so the outcome of adding the request is never reported
        // back.
        ObjCRuntime.objc_msgSend_void(Handle, _addNotificationRequest, request.Handle, IntPtr.Zero);
    }
    
    public void SetDelegate(UNUserNotificationCenterDelegate del)
    {
        if (Handle == IntPtr.Zero || del.Handle == IntPtr.Zero)
            return;
    
        ObjCRuntime.objc_msgSend_void(Handle, _setDelegate, del.Handle);
    }
}
