using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSUserDefaults - User preferences and settings
/// </summary>
public class NSUserDefaults : NSObject
{
    private static readonly Selector _standardUserDefaults = new("standardUserDefaults");
    private static readonly Selector _stringForKey = new("stringForKey:");
    private static readonly Selector _setObjectForKey = new("setObject:forKey:");
    private static readonly Selector _removeObjectForKey = new("removeObjectForKey:");
    private static readonly Selector _synchronize = new("synchronize");
    private static readonly Selector _boolForKey = new("boolForKey:");
    private static readonly Selector _setBoolForKey = new("setBool:forKey:");
    private static readonly Selector _integerForKey = new("integerForKey:");
    private static readonly Selector _setIntegerForKey = new("setInteger:forKey:");
    private static readonly Selector _objectForKey = new("objectForKey:");

    /// <summary>
    /// Lazy&lt;T&gt; in its default mode creates the wrapper once, even when first accessed from
    /// several threads.
    /// </summary>
    private static readonly Lazy<NSUserDefaults> _standardInstance = new(() =>
    {
        var handle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSUserDefaults, _standardUserDefaults);
        // The shared defaults object is not owned, so disposing this wrapper leaves it alive.
        return new NSUserDefaults(handle, ownsHandle: false);
    });

    public NSUserDefaults() : base()
    {
    }

    /// <summary>
    /// Defaults to non-owning here, while Wrap defaults to owning.
    /// </summary>
    protected NSUserDefaults(nint handle, bool ownsHandle = false) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Gets the standard user defaults instance
    /// </summary>
    public static NSUserDefaults StandardUserDefaults => _standardInstance.Value;

    /// <summary>
    /// Gets a string value for the specified key
    /// </summary>
    public string? StringForKey(string key)
    {
        // A null or empty key makes every getter return its default (null, false or 0) and every
        // setter do nothing.
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return null;

        using var nsKey = new NSString(key);
        var resultHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _stringForKey, nsKey.Handle);
        return NSString.ToManaged(resultHandle);
    }

    /// <summary>
    /// Sets a string value for the specified key
    /// </summary>
    public void SetString(string? value, string key)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return;

        // The key NSString is created before the null check because both branches need it.
        using var keyStrHandle = new NSString(key);
        // If the value is null, we clear any existing data for that key.
        if (value == null)
        {
            // A null value removes the key rather than storing an empty string.
            ObjCRuntime.objc_msgSend_void(Handle, _removeObjectForKey, keyStrHandle.Handle);
            return;
        }

        using var valueStrHandle = new NSString(value);
       ObjCRuntime.objc_msgSend_void(Handle, _setObjectForKey, valueStrHandle.Handle, keyStrHandle.Handle);
    }

    /// <summary>
    /// Gets a boolean value for the specified key
    /// </summary>
    public bool BoolForKey(string key)
    {
        // Foundation returns NO for a missing key, so use HasKey to tell a missing key from a
        // stored false.
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return false;

        using var nsKey = new NSString(key);
        return ObjCRuntime.objc_msgSend_bool(Handle, _boolForKey, nsKey.Handle);
    }

    /// <summary>
    /// Sets a boolean value for the specified key
    /// </summary>
    public void SetBool(bool value, string key)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return;

        using var nsKey = new NSString(key);
        ObjCRuntime.objc_msgSend_void_bool_IntPtr(Handle, _setBoolForKey, value, nsKey.Handle);
    }

    /// <summary>
    /// Gets an integer value for the specified key
    /// </summary>
    public nint IntegerForKey(string key)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return 0;

        using var nsKey = new NSString(key);
        // Foundation returns 0 for a missing key, so use HasKey to tell a missing key from a
        // stored 0.
        return ObjCRuntime.objc_msgSend_nint(Handle, _integerForKey, nsKey.Handle);
    }

    /// <summary>
    /// Sets an integer value for the specified key
    /// </summary>
    public void SetInteger(nint value, string key)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return;

        using var nsKey = new NSString(key);
        ObjCRuntime.objc_msgSend_void_nint_IntPtr(Handle, _setIntegerForKey, value, nsKey.Handle);
    }

    /// <summary>
    /// This will remove the value for the specified key.
    /// </summary>
    /// <param name="key"></param>
    public void RemoveObject(string key)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return;

        using var nsKey = new NSString(key);
        ObjCRuntime.objc_msgSend_void(Handle, _removeObjectForKey, nsKey.Handle);
    }

    /// <summary>
    /// Synchronizes the user defaults to disk
    /// </summary>
    public bool Synchronize()
    {
        if (Handle == IntPtr.Zero) return false;
        // Returns false when there is no handle, as well as when Foundation reports failure.
        return ObjCRuntime.objc_msgSend_bool(Handle, _synchronize);
    }

    public bool HasKey(string key)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key)) return false;

        using var nsKey = new NSString(key);
        // Any stored object counts as present, whatever its type, including false or 0.
        return ObjCRuntime.objc_msgSend_IntPtr(Handle, _objectForKey, nsKey.Handle) != IntPtr.Zero;
    }

    public static NSUserDefaults? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero) return null;
        return new NSUserDefaults(handle, ownsHandle);
    }
}
