using MacPlatformBindings.CoreGraphics;

namespace MacPlatformBindings.AppKit;

public class NSGraphicsContext : MacPlatformBindings.ObjectiveC.NSObject
{
    private static readonly MacPlatformBindings.ObjectiveC.Selector _currentContext = new ("currentContext");
    private static readonly ObjectiveC.Selector _graphicsPort = new ("graphicsPort");
    private static readonly ObjectiveC.Selector _cgContext = new ("CGContext");
    private static readonly ObjectiveC.Selector _saveGraphicsState = new ("saveGraphicsState");
    private static readonly ObjectiveC.Selector _restoreGraphicsState = new ("restoreGraphicsState");
    private static readonly ObjectiveC.Selector _flushGraphics = new ("flushGraphics");

    private CGContext? _cgContextCache;

    protected NSGraphicsContext(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Returns the current graphics context for the calling thread.
    /// </summary>
    public static NSGraphicsContext? CurrentContext
    {
        get
        {
            nint handle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
                MacPlatformBindings.ObjectiveC.Classes.NSGraphicsContext,
                _currentContext);
            return handle != IntPtr.Zero ? new NSGraphicsContext(handle, ownsHandle: false) : null;
        }
    }

    /// <summary>
    /// Returns the underlying Core Graphics context, or null if unavailable.
    /// This is the canonical way to get a CGContext for drawing operations.
    /// </summary>
    public CGContext? GraphicsPort
    {
        get
        {
            if (Handle == nint.Zero)
                return null;

            if (_cgContextCache != null)
                return _cgContextCache;

            // Try cgContext first
            nint ptr = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(Handle, _cgContext);
            if (ptr == nint.Zero)
            {
                ptr = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(Handle, _graphicsPort);
            }

            if (ptr == nint.Zero)
                return null;

            _cgContextCache = new CGContext(ptr);
            return _cgContextCache;
        }
    }

    /// <summary>
    /// Saves the current graphics state.
    /// </summary>
    public void SaveGraphicsState()
    {
        if (Handle != nint.Zero)
        {
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(Handle, _saveGraphicsState);
        }
    }

    /// <summary>
    /// Restores the previously saved graphics state.
    /// </summary>
    public void RestoreGraphicsState()
    {
        if (Handle != nint.Zero)
        {
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(Handle, _restoreGraphicsState);
        }
    }

    /// <summary>
    /// Forces all pending drawing to be rendered to the destination.
    /// </summary>
    public void FlushGraphics()
    {
        if (Handle != nint.Zero)
        {
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(Handle, _flushGraphics);
        }
    }
}
