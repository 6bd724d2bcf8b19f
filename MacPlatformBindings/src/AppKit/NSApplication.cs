/*
 * Wraps the process-wide NSApplication. The instance is fetched once, lazily, through
 * sharedApplication. Each member returns a neutral value (null, false or zero) or does nothing
 * when the handle is zero. Otherwise it sends one cached selector through objc_msgSend. Menus and
 * images are wrapped without ownership, because they belong to the application object.
 */
using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;
using MacPlatformBindings.SystemConfiguration;

namespace MacPlatformBindings.AppKit;

public class NSApplication : NSObject
{
    /// <summary>
    /// Instances made here are not the object that SharedApplication returns. Only the lazy factory
    /// below wraps the shared one.
    /// </summary>
    public NSApplication() : base()
    {
    }

    /// <summary>
    /// The shared instance is wrapped with the default of false, so the wrapper does not claim
    /// ownership of the application object.
    /// </summary>
    protected NSApplication(nint handle, bool ownsHandle = false) : base(handle, ownsHandle)
    {
    }
    private static bool _initialized;

    /// <summary>
    /// Forces the shared application to be created. Repeated calls return early, and the Lazy would
    /// give the same instance anyway.
    /// </summary>
    public static void Init()
    {
        if (_initialized) return;
        _ = SharedApplication;
        _initialized = true;
    }

    /// <summary>
    /// Lazy's default thread-safe mode means sharedApplication is sent once, even under concurrent
    /// first access.
    /// </summary>
    public static NSApplication SharedApplication => _sharedInstance.Value;

    public NSMenu? MainMenu
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            // The menu is owned by the application, so it is wrapped with ownsHandle false.
            return NSMenu.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, _mainMenu), ownsHandle: false);
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            // Passing null sends nil, which removes the menu.
            ObjCRuntime.objc_msgSend_void(Handle, _setMainMenu, value?.Handle ?? IntPtr.Zero);
        }
    }

    public NSMenu? WindowsMenu
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            return NSMenu.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, _windowsMenu), ownsHandle: false);
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            ObjCRuntime.objc_msgSend_void(Handle, _setWindowsMenu, value?.Handle ?? IntPtr.Zero);
        }
    }

    public NSMenu? HelpMenu
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            return NSMenu.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, _helpMenu), ownsHandle: false);
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            ObjCRuntime.objc_msgSend_void(Handle, _setHelpMenu, value?.Handle ?? IntPtr.Zero);
        }
    }

    public NSImage? ApplicationIconImage
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var imageHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _applicationIconImage);
            // A zero result means no icon is set, so null is returned instead of wrapping a zero
            // handle.
            if (imageHandle == IntPtr.Zero) return null;
            return new NSImage(imageHandle, ownsHandle: false);
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            ObjCRuntime.objc_msgSend_void(Handle, _setApplicationIconImage, value?.Handle ?? IntPtr.Zero);
        }
    }

    public bool IsActive
    {
        get
        {
            if (Handle == IntPtr.Zero) return false;
            // A zero handle reads as false, just like an inactive application.
            return ObjCRuntime.objc_msgSend_bool(Handle, _isActive);
        }
    }

    /// <summary>
    /// Returns the raw window pointer without wrapping it. The result is zero when there is no key
    /// window.
    /// </summary>
    public nint KeyWindowHandle
    {
        get
        {
            if (Handle == IntPtr.Zero) return IntPtr.Zero;
            return ObjCRuntime.objc_msgSend_IntPtr(Handle, _keyWindow);
        }
    }

    public nint MainWindowHandle
    {
        get
        {
            if (Handle == IntPtr.Zero) return IntPtr.Zero;
            return ObjCRuntime.objc_msgSend_IntPtr(Handle, _mainWindow);
        }
    }

    public void Run()
    {
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _run);
    }

    public void Stop()
    {
        if (Handle == IntPtr.Zero) return;
        // stop:, terminate:, hide: and unhide: take a sender argument. Nil is passed for it.
        ObjCRuntime.objc_msgSend_void(Handle, _stop, IntPtr.Zero);
    }

    public void Terminate()
    {
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _terminate, IntPtr.Zero);
    }

    public void Activate(bool ignoringOtherApps = true)
    {
        if (Handle == IntPtr.Zero) return;
        // ignoringOtherApps defaults to true, which brings the app forward even while another
        // application is active.
        ObjCRuntime.objc_msgSend_void_bool(Handle, _activateIgnoringOtherApps, ignoringOtherApps);
    }

    public nint ActivationPolicy
    {
        get
        {
            // A zero handle reads as 0, which is also a valid activation policy value. The two
            // cases cannot be told apart here.
            if (Handle == IntPtr.Zero) return 0;
            return ObjCRuntime.objc_msgSend_nint(Handle, _activationPolicy);
        }
        set
        {
            if (Handle == IntPtr.Zero) return;
            ObjCRuntime.objc_msgSend_void_nint(Handle, _setActivationPolicy, value);
        }
    }

    public void Hide()
    {
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _hide, IntPtr.Zero);
    }

    public void Unhide()
    {
        if (Handle == IntPtr.Zero) return;
        ObjCRuntime.objc_msgSend_void(Handle, _unhide, IntPtr.Zero);
    }

    // Selectors
    private static readonly Selector _sharedApplication = new("sharedApplication");
    private static readonly Selector _mainMenu = new("mainMenu");
    private static readonly Selector _setMainMenu = new("setMainMenu:");
    private static readonly Selector _windowsMenu = new("windowsMenu");
    private static readonly Selector _setWindowsMenu = new("setWindowsMenu:");
    private static readonly Selector _helpMenu = new("helpMenu");
    private static readonly Selector _setHelpMenu = new("setHelpMenu:");
    private static readonly Selector _applicationIconImage = new("applicationIconImage");
    private static readonly Selector _setApplicationIconImage = new("setApplicationIconImage:");
    private static readonly Selector _run = new("run");
    private static readonly Selector _stop = new("stop:");
    private static readonly Selector _terminate = new("terminate:");
    private static readonly Selector _activateIgnoringOtherApps = new("activateIgnoringOtherApps:");
    private static readonly Selector _isActive = new("isActive");
    private static readonly Selector _hide = new("hide:");
    private static readonly Selector _unhide = new("unhide:");
    private static readonly Selector _activationPolicy = new("activationPolicy");
    private static readonly Selector _setActivationPolicy = new("setActivationPolicy:");
    private static readonly Selector _windows = new("windows");
    private static readonly Selector _keyWindow = new("keyWindow");
    private static readonly Selector _mainWindow = new("mainWindow");

    /// <summary>
    /// Runs at the first read of SharedApplication or the first call to Init.
    /// </summary>
    private static readonly Lazy<NSApplication> _sharedInstance = new(() =>
    {
        var handle = ObjCRuntime.objc_msgSend_IntPtr(Classes.NSApplication, _sharedApplication);
        return new NSApplication(handle);
    });
}
