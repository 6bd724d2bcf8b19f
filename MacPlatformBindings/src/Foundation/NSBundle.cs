using System;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Represents access to a bundle directory hierarchy. A bundle organizes code and resources
/// in a managed directory structure. Use NSBundle to load code and resources stored in
/// an application or framework.
/// </summary>
public class NSBundle : NSObject
{
    private static readonly Selector _mainBundle = new Selector("mainBundle");
    private static readonly Selector _bundleWithPath = new Selector("bundleWithPath:");
    private static readonly Selector _bundlePath = new Selector("bundlePath");
    private static readonly Selector _resourcePath = new Selector("resourcePath");
    private static readonly Selector _resourceURL = new Selector("resourceURL");
    private static readonly Selector _executablePath = new Selector("executablePath");
    private static readonly Selector _infoDictionary = new Selector("infoDictionary");
    private static readonly Selector _objectForInfoDictionaryKey = new Selector("objectForInfoDictionaryKey:");
    private static readonly Selector _bundleIdentifier = new Selector("bundleIdentifier");
    private static readonly Selector _pathForResource = new Selector("pathForResource:ofType:");
    /// <summary>
    /// Lazily created wrapper shared by every MainBundle caller.
    /// </summary>
    private static NSBundle? _mainBundleInstance;

    /// <summary>
    /// NSBundle is always initialized with a handle, never created directly.
    /// </summary>
    public NSBundle()
    {
    }

    /// <summary>
    /// Wraps an existing NSBundle handle (for MainBundle and other cached instances).
    /// </summary>
    protected NSBundle(nint handle, bool ownsHandle = true)
        : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Gets the main bundle of the application (cached singleton).
    /// </summary>
    public static NSBundle MainBundle
    {
        get
        {
            // Cache the main bundle instance to avoid multiple wrapper instances
            if (_mainBundleInstance == null)
            {
                // There is no lock, so concurrent first calls can each build a wrapper and the
                // last write wins. Both wrappers are non-owning, so the discarded one does not
                // take ownership of the shared object.
                _mainBundleInstance = new NSBundle(
                    ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSBundle, _mainBundle),
                    ownsHandle: false);
            }
            return _mainBundleInstance;
        }
    }

    /// <summary>
    /// Gets the file system path to the bundle directory.
    /// </summary>
    public string? BundlePath
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var path = ObjCRuntime.objc_msgSend_IntPtr(Handle, _bundlePath);
            return NSString.ToManaged(path);
        }
    }

    /// <summary>
    /// Gets the file system path to the bundle's resources.
    /// </summary>
    public string? ResourcePath
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var path = ObjCRuntime.objc_msgSend_IntPtr(Handle, _resourcePath);
            return NSString.ToManaged(path);
        }
    }

    /// <summary>
    /// Gets the URL of the bundle's resources.
    /// </summary>
    public NSUrl? ResourceUrl
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var url = ObjCRuntime.objc_msgSend_IntPtr(Handle, _resourceURL);
            // Wrapped without ownership, and null when the runtime returns nil.
            return NSUrl.Wrap(url, ownsHandle: false);
        }
    }

    /// <summary>
    /// Gets the file system path of the bundle's executable.
    /// </summary>
    public string? ExecutablePath
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var path = ObjCRuntime.objc_msgSend_IntPtr(Handle, _executablePath);
            return NSString.ToManaged(path);
        }
    }

    /// <summary>
    /// Gets the bundle's unique identifier.
    /// </summary>
    public string? BundleIdentifier
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var identifier = ObjCRuntime.objc_msgSend_IntPtr(Handle, _bundleIdentifier);
            return NSString.ToManaged(identifier);
        }
    }

    /// <summary>
    /// Gets the info dictionary (Info.plist) as a raw NSDictionary handle.
    /// </summary>
    public nint InfoDictionaryHandle
    {
        get
        {
            if (Handle == IntPtr.Zero) return IntPtr.Zero;
            // Returned raw and unwrapped, so no managed wrapper tracks its lifetime.
            return ObjCRuntime.objc_msgSend_IntPtr(Handle, _infoDictionary);
        }
    }

    /// <summary>
    /// Gets a value from the bundle's Info.plist using the specified key.
    /// </summary>
    public string? GetInfoString(string key)
    {
        // A null or empty key returns null without querying the runtime.
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(key))
            return null;

        using var nsKey = new NSString(key);
        var value = ObjCRuntime.objc_msgSend_IntPtr(Handle, _objectForInfoDictionaryKey, nsKey.Handle);
        return NSString.ToManaged(value);
    }

    /// <summary>
    /// Gets the app's version string from Info.plist (CFBundleVersion).
    /// </summary>
    public string? Version => GetInfoString("CFBundleVersion");

    /// <summary>
    /// Gets the app's short version string from Info.plist (CFBundleShortVersionString).
    /// </summary>
    public string? ShortVersionString => GetInfoString("CFBundleShortVersionString");

    /// <summary>
    /// Gets the app's name from Info.plist (CFBundleName).
    /// </summary>
    public string? Name => GetInfoString("CFBundleName");

    /// <summary>
    /// Returns the full path to the named resource file.
    /// </summary>
    public string? PathForResource(string name, string? type)
    {
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(name))
            return null;

        using var nsName = new NSString(name);
        // A null type is sent as nil. When present, the NSString is disposed at the end of the
        // method.
        using var nsType = type != null ? new NSString(type) : null;
        var path = ObjCRuntime.objc_msgSend_IntPtr(
            Handle, _pathForResource, nsName.Handle, nsType?.Handle ?? IntPtr.Zero);
        return NSString.ToManaged(path);
    }

    /// <summary>
    /// Creates a bundle object for a bundle at a specified path.
    /// </summary>
    public static NSBundle? FromPath(string path)
    {
        // A null or empty path returns null without querying the runtime.
        if (string.IsNullOrEmpty(path))
            return null;

        using var nsPath = new NSString(path);
        var bundle = ObjCRuntime.objc_msgSend_IntPtr(
            (nint)Classes.NSBundle, _bundleWithPath, nsPath.Handle);
        // A nil result, such as when no bundle is found at the path, maps to null.
        if (bundle == IntPtr.Zero)
            return null;
        // Non-owning, the same as MainBundle.
        return new NSBundle(bundle, ownsHandle: false);
    }

    /// <summary>
    /// Wraps an existing NSBundle handle.
    /// </summary>
    public static NSBundle? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero)
            return null;
        return new NSBundle(handle, ownsHandle);
    }
}
