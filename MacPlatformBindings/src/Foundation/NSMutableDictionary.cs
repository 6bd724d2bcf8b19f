/*
 * Extends the dictionary wrapper with writes by sending setObject:forKey:, removeObjectForKey: and
 * removeAllObjects, each skipped when the handle is zero. The indexers and SetValue all go through
 * ObjectForKey and SetObject, and accept raw handles, NSObject keys or NSString keys.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

public class NSMutableDictionary : NSDictionary
{
    private static readonly Selector
        _setObjectForKey = new("setObject:forKey:"),
        _removeObjectForKey = new("removeObjectForKey:"),
        _removeAllObjects = new("removeAllObjects");

    /// <summary>
    /// The base constructor has already allocated an immutable NSDictionary, so that handle is
    /// released before a mutable one is allocated and stored in its place.
    /// </summary>
    public NSMutableDictionary()
    {
        if (Handle != nint.Zero)
            ObjCRuntime.objc_msgSend_void(Handle, Selectors.Release);

        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSMutableDictionary, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(alloc, Selectors.Init);
    }

    protected NSMutableDictionary(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    public static new NSMutableDictionary? Wrap(nint handle, bool ownsHandle = true)
        => handle == nint.Zero ? null : new NSMutableDictionary(handle, ownsHandle);

    public void SetObject(nint value, nint key)
    {
        if (Handle == nint.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _setObjectForKey, value, key);
    }

    public void RemoveObject(nint key)
    {
        if (Handle == nint.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _removeObjectForKey, key);
    }

    public void RemoveAllObjects()
    {
        if (Handle == nint.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _removeAllObjects);
    }

    public new nint this[nint key]
    {
        get => ObjectForKey(key);
        set => SetObject(value, key);
    }

    public NSObject? this[NSObject key]
    {
        get => NSObject.Wrap(ObjectForKey(key.Handle), false);
        // A null value is sent as a zero handle rather than skipped.
        set => SetObject(value?.Handle ?? nint.Zero, key.Handle);
    }

    public nint this[NSString key]
    {
        get => ObjectForKey(key.Handle);
        set => SetObject(value, key.Handle);
    }

    /// <summary>
    /// Takes the key first, the reverse of SetObject's value-then-key order.
    /// </summary>
    public void SetValue(NSString key, NSObject? value) => SetObject(value?.Handle ?? nint.Zero, key.Handle);
}
