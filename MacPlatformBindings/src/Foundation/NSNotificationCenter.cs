/*
 * Wraps the process-wide notification center and the distributed one using the same pattern: a
 * lazily fetched shared instance and observer registration by notification name. AddObserver wraps
 * the handler in an NSNotificationObserver, registers it for the name with that observer's
 * notification selector, and returns it. Passing the returned observer to RemoveObserver ends that
 * registration. Neither shared wrapper owns its native handle.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

public class NSNotificationCenter : NSObject
{
    private static readonly Selector
        _defaultCenter = new("defaultCenter"),
        _addObserver = new("addObserver:selector:name:object:"),
        _removeObserver = new("removeObserver:");

    /// <summary>
    /// Cached on the first Default access and built with ownsHandle false, so the wrapper never
    /// releases the shared center.
    /// </summary>
    private static NSNotificationCenter? _default;

    public static NSNotificationCenter Default
    {
        get
        {
            _default ??= new NSNotificationCenter(
                ObjCRuntime.objc_msgSend_IntPtr(Classes.NSNotificationCenter, _defaultCenter), false);
            return _default;
        }
    }

    protected NSNotificationCenter(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    public NSNotificationObserver AddObserver(string notificationName, Action handler)
    {
        var observer = new NSNotificationObserver(handler);
        using var nameStr = new NSString(notificationName);
        // A zero object argument subscribes to the name from any sender, and the NSString name is
        // disposed once this call returns.
        ObjCRuntime.objc_msgSend_void(Handle, _addObserver,
            observer.Handle,
            NSNotificationObserver.NotificationSelector.Handle,
            nameStr.Handle,
            nint.Zero);
        // The caller must keep this observer and later pass it to RemoveObserver to stop
        // deliveries.
        return observer;
    }

    public void RemoveObserver(NSNotificationObserver observer)
    {
        ObjCRuntime.objc_msgSend_void(Handle, _removeObserver, observer.Handle);
    }
}

/// <summary>
/// Mirrors NSNotificationCenter but targets the distributed center class, so notifications are
/// matched by name across processes.
/// </summary>
public class NSDistributedNotificationCenter : NSObject
{
    private static readonly Selector
        _defaultCenter = new("defaultCenter"),
        _addObserver = new("addObserver:selector:name:object:"),
        _removeObserver = new("removeObserver:");

    private static NSDistributedNotificationCenter? _default;

    public static NSDistributedNotificationCenter Default
    {
        get
        {
            _default ??= new NSDistributedNotificationCenter(
                ObjCRuntime.objc_msgSend_IntPtr(Classes.NSDistributedNotificationCenter, _defaultCenter), false);
            return _default;
        }
    }

    protected NSDistributedNotificationCenter(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    public NSNotificationObserver AddObserver(string notificationName, Action handler)
    {
        var observer = new NSNotificationObserver(handler);
        using var nameStr = new NSString(notificationName);
        ObjCRuntime.objc_msgSend_void(Handle, _addObserver,
            observer.Handle,
            NSNotificationObserver.NotificationSelector.Handle,
            nameStr.Handle,
            nint.Zero);
        return observer;
    }

    public void RemoveObserver(NSNotificationObserver observer)
    {
        ObjCRuntime.objc_msgSend_void(Handle, _removeObserver, observer.Handle);
    }
}
