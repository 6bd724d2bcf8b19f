using System.Reflection;
using MacPlatformBindings.Foundation;

namespace MacPlatformBindings.ObjectiveC;

/// <summary>
/// Base of every Objective-C object wrapper. <see cref="Handle"/> is the object (id). A wrapper that
/// owns its handle holds one reference and sends release once, on Dispose or in the finalizer; a
/// wrapper that does not own it never releases.
/// </summary>
public class NSObject : IDisposable
{
    private readonly bool _ownsHandle;

    /// <summary>
    /// Receives exceptions thrown by managed code that Objective-C calls back (menu actions,
    /// delegates, observers), with the name of the callback. They are caught there because they
    /// must not unwind through native frames.
    /// </summary>
    public static Action<Exception, string>? UnhandledCallbackException { get; set; }

    /// <summary>
    /// Gets the native object, or zero when there is none or the wrapper is disposed.
    /// </summary>
    public nint Handle { get; protected set; }

    /// <summary>
    /// For subclasses that create their object themselves (alloc and init give +1) and then set
    /// <see cref="Handle"/>; the wrapper owns it.
    /// </summary>
    protected NSObject() : this(IntPtr.Zero, true)
    {
    }

    /// <summary>
    /// Wraps <paramref name="handle"/>. With <paramref name="ownsHandle"/> the wrapper takes over one
    /// reference that the caller already holds.
    /// </summary>
    protected NSObject(nint handle, bool ownsHandle)
    {
        Handle = handle;
        _ownsHandle = ownsHandle;
    }

    ~NSObject()
    {
        Dispose(false);
    }

    /// <summary>
    /// Wraps a handle as a plain NSObject; zero gives null.
    /// </summary>
    public static NSObject? Wrap(nint handle, bool ownsHandle = true) =>
        handle == IntPtr.Zero ? null : new NSObject(handle, ownsHandle);

    /// <summary>
    /// Wraps a shared instance (a class's singleton, such as sharedWorkspace) without owning it.
    /// </summary>
    public static T? FromShared<T>(nint handle) where T : NSObject => Create<T>(handle);

    /// <summary>
    /// Wraps the object a property getter returned; its owner keeps it, so the wrapper does not own it.
    /// </summary>
    public static T? FromProperty<T>(nint handle) where T : NSObject => Create<T>(handle);

    /// <summary>
    /// Wraps an element of an NSArray; the array keeps it, so the wrapper does not own it.
    /// </summary>
    public static T? FromArray<T>(nint handle) where T : NSObject => Create<T>(handle);

    /// <summary>
    /// Builds T through its (nint handle, bool ownsHandle) constructor, which may be non-public.
    /// </summary>
    private static T? Create<T>(nint handle) where T : NSObject =>
        handle == IntPtr.Zero
            ? null
            : (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, [handle, false], null)!;

    /// <summary>
    /// Sends retain. For an owning wrapper, Dispose sends the matching release.
    /// </summary>
    public void Retain()
    {
        if (Handle != IntPtr.Zero)
            ObjCRuntime.objc_msgSend_IntPtr(Handle, Selectors.Retain);
    }

    /// <summary>
    /// Returns the object's description, or the type name when there is no handle.
    /// </summary>
    public override string? ToString() =>
        Handle == IntPtr.Zero
            ? base.ToString()
            : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, Selectors.Description));

    /// <inheritdoc cref="IDisposable.Dispose" />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the handle if the wrapper owns it, then clears it, so a second call does nothing.
    /// </summary>
    /// <param name="disposing">True from <see cref="Dispose()"/>, false from the finalizer.</param>
    protected virtual void Dispose(bool disposing)
    {
        if (Handle != IntPtr.Zero && _ownsHandle)
            ObjCRuntime.objc_msgSend_void(Handle, Selectors.Release);
        Handle = IntPtr.Zero;
    }
}
