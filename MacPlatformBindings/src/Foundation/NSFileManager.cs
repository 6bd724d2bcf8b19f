/*
 * Lists directory entries and replaces items through the shared Objective-C file manager. Each
 * call turns its path into a temporary NSString that is disposed on return, and passes a pointer
 * that the runtime fills with an error. That error is checked before the result: a set error
 * yields null plus an NSError wrapped with ownsHandle false, and a nil result yields an empty
 * array. Otherwise the returned NSArray is walked with count and objectAtIndex: into a managed
 * string array. Replace uses the same error pointer but reports a bool and a resulting URL.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

public class NSFileManager : NSObject
{
    private static readonly Selector
        _defaultManager = new("defaultManager"),
        _contentsOfDirectoryAtPath = new("contentsOfDirectoryAtPath:error:"),
        _subpathsOfDirectoryAtPath = new("subpathsOfDirectoryAtPath:error:"),
        _replaceItemAtURL = new("replaceItemAtURL:withItemAtURL:backupItemName:options:resultingItemURL:error:");

    protected NSFileManager(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    /// <summary>
    /// Builds a new wrapper on every access around the shared manager handle, with ownsHandle
    /// false.
    /// </summary>
    public static NSFileManager DefaultManager
        => new(ObjCRuntime.objc_msgSend_IntPtr(Classes.NSFileManager, _defaultManager), false);

    public unsafe string[]? GetDirectoryContent(string path, out NSError? error)
    {
        error = null;

        // A null or empty path returns null while error stays null, unlike a runtime failure,
        // which sets error.
        if (string.IsNullOrEmpty(path))
            return null;

        using var pathStr = new NSString(path);

        nint errorPtr = nint.Zero;
        var handle = ObjCRuntime.objc_msgSend_IntPtr_IntPtr_IntPtr_ref(Handle, _contentsOfDirectoryAtPath, pathStr.Handle, ref errorPtr);

        if (errorPtr != nint.Zero) {
            error = new NSError(errorPtr, false);
            return null;
        }

        if (handle == nint.Zero)
            return [];

        nint count = ObjCRuntime.objc_msgSend_nint(handle, new Selector("count"));

        if (count == 0)
            return [];

        var strings = new string[count];
        var selObjectAt = new Selector("objectAtIndex:");

        for (nint i = 0; i < count; i++) {
            var strObj = ObjCRuntime.objc_msgSend_IntPtr_nint(handle, selObjectAt, i);
            // A nil element becomes string.Empty, so the returned array holds no nulls.
            strings[i] = NSString.ToManaged(strObj) ?? string.Empty;
        }

        return strings;
    }

    /// <summary>
    /// Follows the same flow as GetDirectoryContent but sends subpathsOfDirectoryAtPath:error:, so
    /// the entries are paths relative to path at every depth.
    /// </summary>
    public unsafe string[]? GetDirectoryContentRecursive(string path, out NSError? error)
    {
        error = null;

        if (string.IsNullOrEmpty(path))
            return null;

        using var pathStr = new NSString(path);

        nint errorPtr = nint.Zero;
        var handle = ObjCRuntime.objc_msgSend_IntPtr_IntPtr_IntPtr_ref(Handle, _subpathsOfDirectoryAtPath, pathStr.Handle, ref errorPtr);

        if (errorPtr != nint.Zero)
        {
            error = new NSError(errorPtr, false);
            return null;
        }

        if (handle == nint.Zero)
            return [];

        nint count = ObjCRuntime.objc_msgSend_nint(handle, new Selector("count"));
        if (count == 0)
            return [];

        var strings = new string[count];
        var selObjectAt = new Selector("objectAtIndex:");

        for (nint i = 0; i < count; i++) {
            var strObj = ObjCRuntime.objc_msgSend_IntPtr_nint(handle, selObjectAt, i);
            strings[i] = NSString.ToManaged(strObj) ?? string.Empty;
        }

        return strings;
    }

    public bool Replace(
        NSURL originalItemURL,
        NSURL newItemURL,
        string? backupItemName,
        NSFileManagerItemReplacementOptions options,
        out NSURL? resultingItemURL,
        out NSError? error)
    {
        resultingItemURL = null;
        error = null;

        // A null URL returns false without setting error.
        if (originalItemURL == null || newItemURL == null) return false;

        // The backup name lives only for this call; a null name is passed as a zero handle.
        using var backupNameStr = backupItemName != null ? new NSString(backupItemName) : null;

        nint resultPtr = nint.Zero;
        nint errorPtr  = nint.Zero;

        bool success = ObjCRuntime.objc_msgSend_bool_IntPtr_IntPtr_IntPtr_ulong_IntPtr_ref_IntPtr_ref(
            Handle, _replaceItemAtURL,
            originalItemURL.Handle,
            newItemURL.Handle,
            backupNameStr?.Handle   ?? nint.Zero,
            (ulong)options,
            ref resultPtr,
            ref errorPtr);

        // The error and the resulting URL are each wrapped whenever the runtime set them, whatever
        // the returned bool.
        if (errorPtr != nint.Zero)
            error = new NSError(errorPtr, false);
        if (resultPtr != nint.Zero)
            resultingItemURL = NSURL.Wrap(resultPtr, false);

        return success;
    }
}
