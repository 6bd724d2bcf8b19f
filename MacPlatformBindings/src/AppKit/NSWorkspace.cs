/*
 * Wraps the running-application and shared-workspace objects. CurrentApplication looks up the
 * NSRunningApplication class at runtime and returns null when either the class or the current
 * instance is missing. Name and URL getters wrap native results without taking ownership. An
 * NSWorkspace can only be obtained through SharedWorkspace, because its constructor is private.
 */
using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSRunningApplication : NSObject
{
    static readonly Selector s_currentApplication = new("currentApplication");
    static readonly Selector s_processIdentifier = new("processIdentifier");
    static readonly Selector s_localizedName = new("localizedName");
    static readonly Selector s_executableURL = new("executableURL");
    static readonly Selector s_bundleURL = new("bundleURL");

    public NSRunningApplication(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    public static NSRunningApplication CurrentApplication {
        get {
            var cls = ObjCRuntime.objc_getClass("NSRunningApplication");
            if (cls == IntPtr.Zero) return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(cls, s_currentApplication);
            return h == IntPtr.Zero ? null : new NSRunningApplication(h);
        }
    }

    public nint ProcessIdentifier => ObjCRuntime.objc_msgSend_nint(Handle, s_processIdentifier);

    public string LocalizedName => NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, s_localizedName));

    public NSUrl ExecutableUrl => NSUrl.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, s_executableURL), false);

    public NSUrl BundleUrl => NSUrl.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, s_bundleURL), false);
}

public class NSWorkspace : NSObject
{
    static readonly Selector s_sharedWorkspace = new("sharedWorkspace");
    static readonly Selector s_runningApplications = new("runningApplications");
    static readonly Selector s_iconForFile = new("iconForFile:");

    private NSWorkspace(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) { }

    public static NSWorkspace SharedWorkspace {
        get {
            return FromShared<NSWorkspace>(ObjCRuntime.objc_msgSend_IntPtr((IntPtr)Classes.NSWorkspace, s_sharedWorkspace));
        }
    }

    public NSRunningApplication[] RunningApplications {
        get {
            var arrayHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, s_runningApplications);
            if (arrayHandle == IntPtr.Zero) return Array.Empty<NSRunningApplication>();

            // Walks the native array by count and objectAtIndex:, converting each element through
            // FromArray. A nil array or a zero count gives an empty managed array.
            var count = ObjCRuntime.objc_msgSend_nint(arrayHandle, new Selector("count"));
            if (count == 0) return Array.Empty<NSRunningApplication>();

            var result = new NSRunningApplication[count];
            var objectAtIndex = new Selector("objectAtIndex:");
            for (nint i = 0; i < count; i++) {
                var appHandle = ObjCRuntime.objc_msgSend_IntPtr_nint(arrayHandle, objectAtIndex, i);
                result[i] = NSObject.FromArray<NSRunningApplication>(appHandle);
            }
            return result;
        }
    }

    public NSImage IconForFile(string path)
    {
        // A null or empty path returns null without messaging. A returned icon is wrapped without
        // ownership.
        if (string.IsNullOrEmpty(path)) return null;
        using var pathStr = new NSString(path);
        var iconHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, s_iconForFile, pathStr.Handle);
        return iconHandle == IntPtr.Zero ? null : new NSImage(iconHandle, false);
    }
}
