/*
 * Wraps an Objective-C dictionary handle and reads it by sending messages through the ObjC
 * runtime, with the selectors created once per type. Each reader checks for a zero handle first
 * and then returns 0 or a zero handle, so an unset wrapper acts like an empty dictionary. Keys,
 * values and the key and value arrays stay raw handles.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

public class NSDictionary : NSObject
{
    private static readonly Selector
        _count = new("count"),
        _objectForKey = new("objectForKey:"),
        _allKeys = new("allKeys"),
        _allValues = new("allValues");

    public NSDictionary()
    {
        var alloc = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSDictionary, Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(alloc, Selectors.Init);
    }

    protected NSDictionary(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// Returns null instead of a wrapper around a zero handle.
    /// </summary>
    public static NSDictionary? Wrap(nint handle, bool ownsHandle = true)
        => handle == nint.Zero ? null : new NSDictionary(handle, ownsHandle);

    public nint Count
    {
        get
        {
            if (Handle == nint.Zero) return 0;
            return ObjCRuntime.objc_msgSend_nint(Handle, _count);
        }
    }

    public nint ObjectForKey(nint key)
    {
        if (Handle == nint.Zero) return nint.Zero;
        return ObjCRuntime.objc_msgSend_IntPtr(Handle, _objectForKey, key);
    }

    /// <summary>
    /// Returns the NSArray handle without converting it, so the caller reads its elements.
    /// </summary>
    public nint AllKeys
    {
        get
        {
            if (Handle == nint.Zero) return nint.Zero;
            return ObjCRuntime.objc_msgSend_IntPtr(Handle, _allKeys);
        }
    }

    public nint AllValues
    {
        get
        {
            if (Handle == nint.Zero) return nint.Zero;
            return ObjCRuntime.objc_msgSend_IntPtr(Handle, _allValues);
        }
    }

    public nint this[nint key] => ObjectForKey(key);
}
