using System;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// Target class for NSMenuItem action callbacks.
/// Handles menu item selection and invokes C# event handlers.
/// </summary>
internal static class NSMenuItemActionTarget
{
    private static nint _targetClass;
    private static nint _targetInstance;
    private static bool _initialized;
    private static readonly object _initLock = new();

    // Registry: maps NSMenuItem handle to its C# action callback
    private static readonly ConcurrentDictionary<nint, EventHandler> _handlers = new();

    // Static delegate to prevent GC collection
    private static ActionCallback? _actionCallback;

    private static readonly Selector _actionSelector = new("menuItemAction:");

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void ActionCallback(nint self, nint cmd, nint sender);

    public static Selector ActionSelector => _actionSelector;

    public static nint TargetHandle
    {
        get
        {
            EnsureInitialized();
            return _targetInstance;
        }
    }

    /// <summary>
    /// Registers a menu item's action handler.
    /// </summary>
    /// <param name="menuItemHandle">The NSMenuItem's native handle.</param>
    /// <param name="handler">The C# event handler to invoke.</param>
    public static void RegisterHandler(nint menuItemHandle, EventHandler handler)
    {
        EnsureInitialized();
        _handlers[menuItemHandle] = handler;
    }

    /// <summary>
    /// Unregisters a menu item's action handler.
    /// </summary>
    /// <param name="menuItemHandle">The NSMenuItem's native handle.</param>
    public static void UnregisterHandler(nint menuItemHandle)
    {
        _handlers.TryRemove(menuItemHandle, out _);
    }

    private static void EnsureInitialized()
    {
        if (_initialized)
            return;

        lock (_initLock)
        {
            if (_initialized)
                return;

            // Create subclass of NSObject
            _targetClass = ObjCRuntime.objc_allocateClassPair(
                Classes.NSObject.Handle,
                "MacPlatformBindings_MenuItemActionTarget",
                0);

            if (_targetClass == IntPtr.Zero)
            {
                // Class might already exist
                _targetClass = ObjCRuntime.objc_getClass("MacPlatformBindings_MenuItemActionTarget");
                if (_targetClass == IntPtr.Zero)
                    throw new InvalidOperationException("Failed to create MenuItemActionTarget class");
            }
            else
            {
                // Add menuItemAction: method
                _actionCallback = ActionCallbackImpl;
                var actionPtr = Marshal.GetFunctionPointerForDelegate(_actionCallback);
                ObjCRuntime.class_addMethod(_targetClass, _actionSelector, actionPtr, "v@:@");

                // Register the class
                ObjCRuntime.objc_registerClassPair(_targetClass);
            }

            // Create instance
            var allocStr = ObjCRuntime.objc_msgSend_IntPtr(_targetClass, Selectors.Alloc);
            _targetInstance = ObjCRuntime.objc_msgSend_IntPtr(allocStr, Selectors.Init);

            _initialized = true;
        }
    }

    private static void ActionCallbackImpl(nint self, nint cmd, nint sender)
    {
        // Invoke the registered handler for this sender (menu item handle)
        if (_handlers.TryGetValue(sender, out var handler))
        {
            try
            {
                handler(null, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                NSObject.UnhandledCallbackException?.Invoke(ex, nameof(NSMenuItemActionTarget) + "." + "menuItemAction");
            }
        }
    }
}
