/*
 * Builds and reads Foundation URL objects. There are three ways to get one: alloc plus
 * initWithString:relativeToURL:, or the class factories fileURLWithPath: and URLWithString:, whose
 * results are sent retain before being wrapped as owned. Getters return null or false on a zero
 * handle and convert returned NSStrings with NSString.ToManaged. NSUrl is a subclass that offers
 * the same construction paths under the other casing.
 */
using System.Runtime.InteropServices;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// NSURL - File System Directory Paths and Navigation
/// </summary>
public class NSURL : NSObject
{
    private static readonly Selector _fileURLWithPath = new("fileURLWithPath:");
    private static readonly Selector _URLWithString = new("URLWithString:");
    private static readonly Selector _URLWithStringRelativeToURL = new("URLWithString:relativeToURL:");
    private static readonly Selector _initWithString = new("initWithString:relativeToURL:");
    private static readonly Selector _absoluteString = new("absoluteString");
    private static readonly Selector _path = new("path");
    private static readonly Selector _isFileURL = new("isFileURL");
    private static readonly Selector _scheme = new("scheme");
    private static readonly Selector _host = new("host");

    protected NSURL(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    public NSURL(NSString urlString, NSURL? baseUrl) : base(IntPtr.Zero, true)
    {
        // A wrapper with no native string counts as null and throws the same argument exception.
        if (urlString == null || urlString.Handle == IntPtr.Zero) throw new ArgumentNullException(nameof(urlString));

        var allocHandle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSURL, Selectors.Alloc);
        // A null base URL is sent as nil, so the string is parsed as an absolute URL.
        var baseHandle = baseUrl?.Handle ?? IntPtr.Zero;
        Handle = ObjCRuntime.objc_msgSend_IntPtr(allocHandle, _initWithString, urlString.Handle, baseHandle);
        // When init yields nil, the constructor throws instead of leaving a wrapper with no
        // handle.
        if (Handle == IntPtr.Zero)
        {
            throw new InvalidOperationException("Failed to create NSURL");
        }
    }

    public static NSURL? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero) return null;
        return new NSURL(handle, ownsHandle);
    }

    public static NSURL? FromFilename(string path)
    {
        // A null path becomes an empty string so that the NSString constructor does not throw.
        using var pathString = new NSString(path ?? string.Empty);
        var initialHandle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSURL, _fileURLWithPath, pathString.Handle);
        // Under Cocoa naming rules the caller does not own a factory method's result, so a retain
        // is sent before the handle is wrapped as owned.
        _ = ObjCRuntime.objc_msgSend_IntPtr(initialHandle, Selectors.Retain);
        return new NSURL(initialHandle);
    }

    public static NSURL FileURLWithPath(string path) => FromFilename(path);

    public static NSURL? FromString(string urlString)
    {
        // Null or empty input returns null without any call into Foundation.
        if (string.IsNullOrEmpty(urlString)) return null;

        using var urlStringHandle = new NSString(urlString);
        var handle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSURL, _URLWithString, urlStringHandle.Handle);
        // URLWithString: gives nil for text it cannot parse, and that surfaces here as null.
        if (handle == IntPtr.Zero) return null;

        _ = ObjCRuntime.objc_msgSend_IntPtr(handle, Selectors.Retain);
        return new NSURL(handle);
    }

    public string? AbsoluteString
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _absoluteString);
            return NSString.ToManaged(strHandle);
        }
    }

    public string? Path
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _path);
            return NSString.ToManaged(strHandle);
        }
    }

    public bool IsFileURL
    {
        get
        {
            if (Handle == IntPtr.Zero) return false;
            return ObjCRuntime.objc_msgSend_bool(Handle, _isFileURL);
        }
    }

    public string? Scheme
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _scheme);
            return NSString.ToManaged(strHandle);
        }
    }

    public string? Host
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var strHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _host);
            return NSString.ToManaged(strHandle);
        }
    }

    public override string ToString()
    {
        // If absoluteString is unavailable, the base object's string form is used instead.
        return AbsoluteString ?? base.ToString()!;
    }
}

/// <summary>
/// Subclass that gives the same URL construction under the NSUrl name; its Wrap and FromFilename
/// hide the base versions and return NSUrl.
/// </summary>
public class NSUrl : NSURL
{
    protected NSUrl(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }
    
    /// <summary>
    /// The cast picks the base constructor that takes an NSURL base URL.
    /// </summary>
    public NSUrl(NSString urlString, NSUrl? baseUrl) : base(urlString, (NSURL?)baseUrl)
    {
    }
    
    public static new NSUrl? Wrap(nint handle, bool ownsHandle = true)
    {
        if (handle == IntPtr.Zero) return null;
        return new NSUrl(handle, ownsHandle);
    }
    
    public static new NSUrl? FromFilename(string path)
    {
        // Builds the URL through NSURL.FromFilename and wraps its handle as an NSUrl.
        // The extra retain gives the NSUrl wrapper its own reference to release.
        var url = NSURL.FromFilename(path)!;
        _ = ObjCRuntime.objc_msgSend_IntPtr(url.Handle, Selectors.Retain);
        return new NSUrl(url.Handle);
    }
}
