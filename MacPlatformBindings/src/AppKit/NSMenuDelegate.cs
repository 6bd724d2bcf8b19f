/*
 * Builds, once per process, an Objective-C subclass of NSObject that has a pointer-sized instance
 * variable and implementations of menuWillOpen: and menuDidClose: which point at static managed
 * callbacks. Each managed instance creates a native object of that class and stores a GCHandle to
 * itself in the instance variable. When AppKit calls either method, the static callback reads the
 * variable, recovers the managed instance, wraps the menu without ownership and raises WillOpen or
 * DidClose. Dispose clears the variable before freeing the GCHandle, so later callbacks find
 * nothing.
 */
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// Provides lifecycle callbacks for an <see cref="NSMenu"/> instance.
/// </summary>
public class NSMenuDelegate : NSObject
{
    /// <summary>
    /// _proxyClass is shared by all instances. It is set under _classLock, and _classRegistered is
    /// checked before and inside that lock.
    /// </summary>
    private static nint _proxyClass;
    private static readonly object _classLock = new ();
    private static bool _classRegistered;
    private const string IvarName = "_managedHandle";

    private static readonly Selector _menuWillOpen = new ("menuWillOpen:");
    private static readonly Selector _menuDidClose = new ("menuDidClose:");

    /// <summary>
    /// The parameters mirror an Objective-C method implementation: receiver, selector, then the
    /// menu argument, matching the "v@:@" type encoding used at registration.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void MenuWillOpenCallback(IntPtr self, IntPtr cmd, IntPtr menu);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    private delegate void MenuDidCloseCallback(IntPtr self, IntPtr cmd, IntPtr menu);

    /// <summary>
    /// Static fields keep the marshalled delegates reachable, because native code keeps calling
    /// their function pointers after registration.
    /// </summary>
    private static MenuWillOpenCallback? _menuWillOpenCallback;
    private static MenuDidCloseCallback? _menuDidCloseCallback;

    /// <summary>
    /// This is a normal, strong GCHandle, so the managed object stays alive while the native proxy
    /// can reach it, until Dispose frees the handle.
    /// </summary>
    private GCHandle _handle;

    public NSMenuDelegate()
    {
        EnsureClassRegistered();
        nint allocHandle = ObjCRuntime.objc_msgSend_IntPtr(
            _proxyClass,
            ObjectiveC.Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(
            allocHandle,
            ObjectiveC.Selectors.Init);

        _handle = GCHandle.Alloc(this);
        // The GCHandle is stored as a pointer in the proxy's instance variable. GetManagedInstance
        // reverses this step.
        ObjCRuntime.object_setInstanceVariable(
            Handle,
            IvarName,
            GCHandle.ToIntPtr(_handle));
    }

    /// <summary>
    /// Wraps an existing native menu delegate handle.
    /// </summary>
    protected NSMenuDelegate(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// The handler fields behind the WillOpen and DidClose events are private. Subclasses reach
    /// them through the virtual On methods.
    /// </summary>
    private MenuWillOpenHandler? _menuWillOpenHandler;
    private MenuDidCloseHandler? _menuDidCloseHandler;

    public event MenuWillOpenHandler? WillOpen
    {
        add => _menuWillOpenHandler += value;
        remove => _menuWillOpenHandler -= value;
    }

    public event MenuDidCloseHandler? DidClose
    {
        add => _menuDidCloseHandler += value;
        remove => _menuDidCloseHandler -= value;
    }

    protected virtual void OnMenuWillOpen(NSMenu menu) =>
        _menuWillOpenHandler?.Invoke(menu);

    protected virtual void OnMenuDidClose(NSMenu menu) =>
        _menuDidCloseHandler?.Invoke(menu);

    private static void EnsureClassRegistered()
    {
        if (_classRegistered)
            return;

        lock (_classLock)
        {
            // This second check under the lock stops two threads that both passed the first check
            // from registering the class twice.
            if (_classRegistered)
                return;

            const string className = "MacPlatformBindings_NSMenuDelegateProxy";

            _proxyClass = ObjCRuntime.objc_allocateClassPair(
                Classes.NSObject.Handle,
                className,
                0);

            // objc_allocateClassPair returns zero when the class cannot be created, for example
            // when the name is already taken. An existing class with this name is then adopted,
            // and ivar and method setup is skipped.
            if (_proxyClass == IntPtr.Zero)
            {
                _proxyClass = ObjCRuntime.objc_getClass(className);
                if (_proxyClass != IntPtr.Zero)
                {
                    _classRegistered = true;
                    return;
                }

                throw new InvalidOperationException("Failed to create NSMenuDelegate proxy class");
            }

            // The alignment argument is a log2 value, so 3 means 8-byte alignment. "^v" encodes a
            // void pointer. Ivars can only be added before objc_registerClassPair.
            ObjCRuntime.class_addIvar(
                _proxyClass,
                IvarName,
                (nuint)IntPtr.Size,
                3,
                "^v");

            _menuWillOpenCallback = MenuWillOpenImpl;
            _menuDidCloseCallback = MenuDidCloseImpl;

            IntPtr menuWillOpenPtr = Marshal.GetFunctionPointerForDelegate(_menuWillOpenCallback);
            ObjCRuntime.class_addMethod(_proxyClass, _menuWillOpen, menuWillOpenPtr, "v@:@");

            IntPtr menuDidClosePtr = Marshal.GetFunctionPointerForDelegate(_menuDidCloseCallback);
            ObjCRuntime.class_addMethod(_proxyClass, _menuDidClose, menuDidClosePtr, "v@:@");

            // The class is registered only after its ivar and both methods are added. Registering
            // first would prevent class_addIvar from succeeding.
            ObjCRuntime.objc_registerClassPair(_proxyClass);
            _classRegistered = true;
        }
    }

    private static void MenuWillOpenImpl(IntPtr self, IntPtr cmd, IntPtr menu)
    {
        try
        {
            NSMenuDelegate? instance = GetManagedInstance(self);
            if (instance is not null)
            {
                // Each callback creates a new non-owning wrapper, so AppKit's menu is not released
                // when that wrapper goes away.
                NSMenu? nsMenu = NSMenu.Wrap(menu, ownsHandle: false);
                if (nsMenu is not null)
                    instance.OnMenuWillOpen(nsMenu);
            }
        }
        catch (Exception ex)
        {
            // Exceptions are caught here so they do not unwind through AppKit's native frames.
            // They are reported through UnhandledCallbackException when a handler is set, and are
            // otherwise dropped.
            NSObject.UnhandledCallbackException?.Invoke(ex, "NSMenuDelegate.menuWillOpen");
        }
    }

    private static void MenuDidCloseImpl(IntPtr self, IntPtr cmd, IntPtr menu)
    {
        try
        {
            NSMenuDelegate? instance = GetManagedInstance(self);
            if (instance is not null)
            {
                NSMenu? nsMenu = NSMenu.Wrap(menu, ownsHandle: false);
                if (nsMenu is not null)
                    instance.OnMenuDidClose(nsMenu);
            }
        }
        catch (Exception ex)
        {
            NSObject.UnhandledCallbackException?.Invoke(ex, "NSMenuDelegate.menuDidClose");
        }
    }

    private static NSMenuDelegate? GetManagedInstance(IntPtr self)
    {
        ObjCRuntime.object_getInstanceVariable(self, IvarName, out var handle);
        // A zero value means the instance was disposed, or the variable was never set, so the
        // callback does nothing.
        if (handle == IntPtr.Zero)
            return null;

        GCHandle gcHandle = GCHandle.FromIntPtr(handle);
        return gcHandle.Target as NSMenuDelegate;
    }

    protected override void Dispose(bool disposing)
    {
        if (_handle.IsAllocated)
        {
            // The ivar is cleared before the handle is freed, so a callback arriving afterwards
            // reads zero instead of converting a freed GCHandle. This runs whether or not
            // disposing is true.
            if (Handle != IntPtr.Zero)
                ObjCRuntime.object_setInstanceVariable(Handle, IvarName, IntPtr.Zero);
            _handle.Free();
        }
        base.Dispose(disposing);
    }
}
