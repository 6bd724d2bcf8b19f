/*
 * Wraps an AppKit image object and reaches each native feature by sending Objective-C messages
 * through ObjCRuntime, using selectors cached in static fields. Instances come from four paths.
 * The NSData constructor and FromFile allocate and initialise a new native image. ImageNamed asks
 * the class for a named image and wraps it without ownership. Wrap adopts a handle obtained
 * elsewhere. Each instance member first checks Handle and returns a default or does nothing when
 * it is zero. AddRepresentationsFrom reads another image's representations array and hands it to
 * this image's addRepresentations:.
 */
using MacPlatformBindings.CoreGraphics;
using MSel = MacPlatformBindings.ObjectiveC.Selector;

namespace MacPlatformBindings.AppKit;

public class NSImage : MacPlatformBindings.ObjectiveC.NSObject
{
    private static readonly MSel _initWithData = new ("initWithData:");
    private static readonly MSel _initWithContentsOfFile = new ("initWithContentsOfFile:");
    private static readonly MSel _imageNamed = new ("imageNamed:");
    private static readonly MSel _size = new ("size");
    private static readonly MSel _setSize = new ("setSize:");
    private static readonly MSel _setTemplate = new ("setTemplate:");
    private static readonly MSel _representations = new ("representations");
    private static readonly MSel _addRepresentations = new ("addRepresentations:");

    /// <summary>
    /// The body sends no message, so this constructor does not create a native image.
    /// </summary>
    public NSImage()
    {
    }

    protected internal NSImage(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Wraps an existing native handle owned by the system (for example, cells provided by AppKit).
    /// </summary>
    public static new NSImage? Wrap(nint handle, bool ownsHandle = true)
    {
        // A zero handle yields null instead of a wrapper around nothing, so callers test the
        // result for null rather than checking Handle.
        if (handle == IntPtr.Zero)
            return null;
        return new NSImage(handle, ownsHandle);
    }

    public NSImage(Foundation.NSData data)
    {
        // A null wrapper and a wrapper whose handle is zero are both reported as
        // ArgumentNullException, before any native object is allocated.
        if (data == null || data.Handle == IntPtr.Zero)
            throw new ArgumentNullException(nameof(data));

        nint cls = MacPlatformBindings.ObjectiveC.Classes.NSImage;
        nint allocHandle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            cls, MacPlatformBindings.ObjectiveC.Selectors.Alloc);
        // The pointer returned by initWithData:, not allocHandle, becomes Handle.
        Handle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            allocHandle, _initWithData, data.Handle);

        // A zero result from the initialiser surfaces as an exception, so a constructed instance
        // never holds a zero handle.
        if (Handle == IntPtr.Zero)
            throw new InvalidOperationException("Failed to create NSImage from data");
    }

    public static NSImage? FromFile(string path)
    {
        // A null or empty path returns null without creating an NSString or sending any message.
        if (string.IsNullOrEmpty(path))
            return null;

        using var nsPath = new Foundation.NSString(path);
        nint cls = MacPlatformBindings.ObjectiveC.Classes.NSImage;
        nint allocHandle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            cls, MacPlatformBindings.ObjectiveC.Selectors.Alloc);
        nint handle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            allocHandle, _initWithContentsOfFile, nsPath.Handle);

        // The image came from alloc/init, so the wrapper takes the default ownsHandle of true.
        // Unlike the NSData constructor, a failed load gives null instead of throwing.
        return handle != IntPtr.Zero ? new NSImage(handle) : null;
    }

    public static NSImage? ImageNamed(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        using var nsName = new Foundation.NSString(name);
        nint handle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            MacPlatformBindings.ObjectiveC.Classes.NSImage,
            _imageNamed,
            nsName.Handle);

        // imageNamed: is a class-level lookup rather than alloc/init, so under Cocoa's ownership
        // convention the caller does not own the result, and the wrapper is created with
        // ownsHandle false.
        return handle != IntPtr.Zero ? new NSImage(handle, ownsHandle: false) : null;
    }

    /// <summary>
    /// Well-known image name for an application's icon
    /// </summary>
    public const string ApplicationIconName = "NSApplicationIcon";

    /// <summary>
    /// Returns the application icon
    /// </summary>
    public static NSImage? ApplicationIcon => ImageNamed(ApplicationIconName);

    public CGSize Size
    {
        get
        {
            // Without a handle this gives default(CGSize), which is zero width and zero height.
            if (Handle == nint.Zero)
                return default;
            return MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_CGSize(Handle, _size);
        }
        set
        {
            if (Handle != nint.Zero)
                MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void_CGSize(Handle, _setSize, value);
        }
    }

    /// <summary>
    /// Write-only: there is no getter, and with a zero handle the assignment is dropped.
    /// </summary>
    public bool IsTemplate
    {
        set
        {
            if (Handle != nint.Zero)
                MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void_bool(
                    Handle, _setTemplate, value);
        }
    }

    public nint Representations
    {
        get
        {
            if (Handle == nint.Zero)
                return nint.Zero;
            // The native array pointer is returned bare, without a wrapper, and is zero when there
            // is no handle.
            return MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(Handle, _representations);
        }
    }

    public void AddRepresentations(nint representationsArray)
    {
        // This is a no-op when either this image or the array pointer is zero.
        if (Handle == nint.Zero || representationsArray == nint.Zero)
            return;
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
            Handle, _addRepresentations, representationsArray);
    }

    public void AddRepresentationsFrom(NSImage? other)
    {
        if (other == null || other.Handle == nint.Zero)
            return;

        nint representations = other.Representations;
        if (representations != nint.Zero)
        {
            // The other image's array is forwarded unchanged, so this image gains those
            // representations alongside its own.
            AddRepresentations(representations);
        }
    }
}
