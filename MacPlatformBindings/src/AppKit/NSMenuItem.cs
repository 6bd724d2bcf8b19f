using System;
using MacPlatformBindings.ObjectiveC;
using MacPlatformBindings.Foundation;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// A menu item in an NSMenu.
/// </summary>
public class NSMenuItem : NSObject
{
    static readonly Selector _initWithTitle = new Selector("initWithTitle:action:keyEquivalent:");
    static readonly Selector _separatorItem = new Selector("separatorItem");
    static readonly Selector _title = new Selector("title");
    static readonly Selector _setTitle = new Selector("setTitle:");
    static readonly Selector _attributedTitle = new Selector("attributedTitle");
    static readonly Selector _setAttributedTitle = new Selector("setAttributedTitle:");
    static readonly Selector _keyEquivalent = new Selector("keyEquivalent");
    static readonly Selector _setKeyEquivalent = new Selector("setKeyEquivalent:");
    static readonly Selector _keyEquivalentModifierMask = new Selector("keyEquivalentModifierMask");
    static readonly Selector _setKeyEquivalentModifierMask = new Selector("setKeyEquivalentModifierMask:");
    static readonly Selector _submenu = new Selector("submenu");
    static readonly Selector _setSubmenu = new Selector("setSubmenu:");
    static readonly Selector _hasSubmenu = new Selector("hasSubmenu");
    static readonly Selector _isEnabled = new Selector("isEnabled");
    static readonly Selector _setEnabled = new Selector("setEnabled:");
    static readonly Selector _isHidden = new Selector("isHidden");
    static readonly Selector _setHidden = new Selector("setHidden:");
    static readonly Selector _isSeparatorItem = new Selector("isSeparatorItem");
    static readonly Selector _target = new Selector("target");
    static readonly Selector _setTarget = new Selector("setTarget:");
    static readonly Selector _action = new Selector("action");
    static readonly Selector _setAction = new Selector("setAction:");
    static readonly Selector _state = new Selector("state");
    static readonly Selector _setState = new Selector("setState:");
    static readonly Selector _tag = new Selector("tag");
    static readonly Selector _setTag = new Selector("setTag:");
    static readonly Selector _representedObject = new Selector("representedObject");
    static readonly Selector _setRepresentedObject = new Selector("setRepresentedObject:");
    static readonly Selector _toolTip = new Selector("toolTip");
    static readonly Selector _setToolTip = new Selector("setToolTip:");
    static readonly Selector _image = new Selector("image");
    static readonly Selector _setImage = new Selector("setImage:");
    static readonly Selector _view = new Selector("view");
    static readonly Selector _setView = new Selector("setView:");
    static readonly Selector _isHighlighted = new Selector("isHighlighted");

    /// <summary>
    /// Creates an empty NSMenuItem.
    /// </summary>
    public NSMenuItem() 
    {
        IntPtr allocated = ObjCRuntime.objc_msgSend_IntPtr((IntPtr)Classes.NSMenuItem, (IntPtr)Selectors.Alloc);
        Handle = ObjCRuntime.objc_msgSend_IntPtr(allocated, (IntPtr)Selectors.Init);
    }

    /// <summary>
    /// Creates an NSMenuItem with a title.
    /// </summary>
    public NSMenuItem(string title) : this(title, null, string.Empty) { }

    /// <summary>
    /// Creates an NSMenuItem with a title and keyboard shortcut.
    /// </summary>
    public NSMenuItem(string title, string keyEquivalent) : this(title, null, keyEquivalent) { }

    /// <summary>
    /// Creates an NSMenuItem with title, action, and key equivalent.
    /// </summary>
    public NSMenuItem(string title, Selector? action, string keyEquivalent)
    {
        IntPtr allocated = ObjCRuntime.objc_msgSend_IntPtr((IntPtr)Classes.NSMenuItem, (IntPtr)Selectors.Alloc);
        
        using var titleStr = new NSString(title ?? string.Empty);
        using var keyStr = new NSString(keyEquivalent ?? string.Empty);
        
        Handle = ObjCRuntime.objc_msgSend_IntPtr(allocated, (IntPtr)_initWithTitle,
            titleStr.Handle, action?.Handle ?? IntPtr.Zero, keyStr.Handle);
    }

    protected NSMenuItem(IntPtr handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    /// <summary>
    /// Gets the standard separator item.
    /// </summary>
    public static NSMenuItem SeparatorItem => new NSMenuItem(
        ObjCRuntime.objc_msgSend_IntPtr((IntPtr)Classes.NSMenuItem, (IntPtr)_separatorItem), false);

    /// <summary>
    /// Wraps an existing Objective-C NSMenuItem instance.
    /// </summary>
    /// <param name="handle">The native Objective-C object pointer.</param>
    /// <param name="ownsHandle">Whether this instance owns the native handle.</param>
    /// <returns>A wrapper around the given native object pointer, or <c>null</c> if <paramref name="handle"/> is <see cref="IntPtr.Zero"/>.</returns>
    public static NSMenuItem? Wrap(IntPtr handle, bool ownsHandle = true) =>
        handle == IntPtr.Zero ? null : new NSMenuItem(handle, ownsHandle);

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public string? Title
    {
        get => Handle == IntPtr.Zero ? null : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_title));
        set { if (Handle != IntPtr.Zero) { using var t = NSString.FromString(value ?? string.Empty); ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setTitle, t?.Handle ?? IntPtr.Zero); } }
    }

    /// <summary>
    /// Gets or sets the attributed title.
    /// </summary>
    public IntPtr AttributedTitleHandle
    {
        get => Handle == IntPtr.Zero ? IntPtr.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_attributedTitle);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setAttributedTitle, value); }
    }

    /// <summary>
    /// Gets or sets the attributed title for the item.
    /// </summary>
    public NSAttributedString? AttributedTitle
    {
        get
        {
            var handle = AttributedTitleHandle;
            return handle != IntPtr.Zero ? NSAttributedString.Wrap(handle, ownsHandle: false) : null;
        }
        set => AttributedTitleHandle = value?.Handle ?? IntPtr.Zero;
    }

    /// <summary>
    /// Gets or sets the key equivalent (keyboard shortcut).
    /// </summary>
    public string? KeyEquivalent
    {
        get => Handle == IntPtr.Zero ? null : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_keyEquivalent));
        set { if (Handle != IntPtr.Zero) { using var k = NSString.FromString(value ?? string.Empty); ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setKeyEquivalent, k?.Handle ?? IntPtr.Zero); } }
    }

    /// <summary>
    /// Gets or sets the modifier mask used with the key equivalent.
    /// </summary>
    public nuint KeyEquivalentModifierMask
    {
        get => Handle == IntPtr.Zero ? 0 : ObjCRuntime.objc_msgSend_nuint(Handle, (IntPtr)_keyEquivalentModifierMask);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nuint(Handle, (IntPtr)_setKeyEquivalentModifierMask, value); }
    }

    /// <summary>
    /// Gets or sets the submenu.
    /// </summary>
    public NSMenu? Submenu
    {
        get => Handle == IntPtr.Zero ? null : NSMenu.Wrap(ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_submenu), false);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setSubmenu, value?.Handle ?? IntPtr.Zero); }
    }

    /// <summary>
    /// Gets a value indicating whether this item has a submenu.
    /// </summary>
    public bool HasSubmenu => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, (IntPtr)_hasSubmenu);

    /// <summary>
    /// Gets or sets a value indicating whether the item is enabled.
    /// </summary>
    public bool IsEnabled
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, (IntPtr)_isEnabled);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, (IntPtr)_setEnabled, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the item is hidden.
    /// </summary>
    public bool IsHidden
    {
        get => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, (IntPtr)_isHidden);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, (IntPtr)_setHidden, value); }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the item is hidden.
    /// </summary>
    public bool Hidden
    {
        get => IsHidden;
        set => IsHidden = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether the item is enabled.
    /// </summary>
    public bool Enabled
    {
        get => IsEnabled;
        set => IsEnabled = value;
    }

    /// <summary>
    /// Gets a value indicating whether this is a separator item.
    /// </summary>
    public bool IsSeparatorItem => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, (IntPtr)_isSeparatorItem);

    /// <summary>
    /// Gets or sets the state (checked/unchecked/mixed).
    /// </summary>
    public nint State
    {
        get => Handle == IntPtr.Zero ? 0 : ObjCRuntime.objc_msgSend_nint(Handle, (IntPtr)_state);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(Handle, (IntPtr)_setState, value); }
    }

    /// <summary>
    /// Gets or sets the tag (user-defined identifier).
    /// </summary>
    public nint Tag
    {
        get => Handle == IntPtr.Zero ? 0 : ObjCRuntime.objc_msgSend_nint(Handle, (IntPtr)_tag);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void_nint(Handle, (IntPtr)_setTag, value); }
    }

    /// <summary>
    /// Gets or sets the action selector.
    /// </summary>
    public IntPtr ActionSelector
    {
        get => Handle == IntPtr.Zero ? IntPtr.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_action);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setAction, value); }
    }

    /// <summary>
    /// Gets or sets the target object handle.
    /// </summary>
    public IntPtr TargetHandle
    {
        get => Handle == IntPtr.Zero ? IntPtr.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_target);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setTarget, value); }
    }

    /// <summary>
    /// Gets or sets the represented object handle.
    /// </summary>
    public IntPtr RepresentedObjectHandle
    {
        get => Handle == IntPtr.Zero ? IntPtr.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_representedObject);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setRepresentedObject, value); }
    }

    /// <summary>
    /// Gets or sets the tooltip text.
    /// </summary>
    public string? ToolTip
    {
        get => Handle == IntPtr.Zero ? null : NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_toolTip));
        set { if (Handle != IntPtr.Zero) { using var t = NSString.FromString(value); ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setToolTip, t?.Handle ?? IntPtr.Zero); } }
    }

    /// <summary>
    /// Gets or sets the image.
    /// </summary>
    public IntPtr ImageHandle
    {
        get => Handle == IntPtr.Zero ? IntPtr.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_image);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setImage, value); }
    }

    /// <summary>
    /// Gets or sets the custom view.
    /// </summary>
    public IntPtr ViewHandle
    {
        get => Handle == IntPtr.Zero ? IntPtr.Zero : ObjCRuntime.objc_msgSend_IntPtr(Handle, (IntPtr)_view);
        set { if (Handle != IntPtr.Zero) ObjCRuntime.objc_msgSend_void(Handle, (IntPtr)_setView, value); }
    }

    /// <summary>
    /// Gets or sets the custom view for this item.
    /// </summary>
    public NSView? View
    {
        get
        {
            var handle = ViewHandle;
            return handle != IntPtr.Zero ? NSView.Wrap(handle, false) : null;
        }
        set
        {
            ViewHandle = value?.Handle ?? IntPtr.Zero;
            if (value != null)
            {
                GC.KeepAlive(value);
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether the item is highlighted.
    /// </summary>
    public bool Highlighted => Handle != IntPtr.Zero && ObjCRuntime.objc_msgSend_bool(Handle, (IntPtr)_isHighlighted);

    /// <summary>
    /// Sets the action for this menu item.
    /// </summary>
    /// <param name="selector">The selector to send when this item is activated.</param>
    public void SetAction(Selector selector)
    {
        ActionSelector = selector.Handle;
    }

    /// <summary>
    /// Sets the action and target for this menu item.
    /// </summary>
    /// <param name="selector">The selector to send when this item is activated.</param>
    /// <param name="target">The target object that will receive the action.</param>
    public void SetAction(Selector selector, IntPtr target)
    {
        ActionSelector = selector.Handle;
        TargetHandle = target;
    }

    /// <summary>
    /// Event raised when the menu item is activated (clicked).
    /// </summary>
    public event EventHandler? Activated
    {
        add
        {
            if (_activated == null && Handle != IntPtr.Zero)
            {
                // Set up the action to go to our dispatcher
                TargetHandle = NSMenuItemActionTarget.TargetHandle;
                ActionSelector = NSMenuItemActionTarget.ActionSelector.Handle;

                // Register with the dispatcher
                NSMenuItemActionTarget.RegisterHandler(Handle, OnActivated);
            }

            _activated += value;
        }
        remove
        {
            _activated -= value;

            if (_activated == null && Handle != IntPtr.Zero)
            {
                NSMenuItemActionTarget.UnregisterHandler(Handle);
                ActionSelector = IntPtr.Zero;
                TargetHandle = IntPtr.Zero;
            }
        }
    }

    private EventHandler? _activated;

    private void OnActivated(object sender, EventArgs e)
    {
        _activated?.Invoke(this, e);
    }

    /// <summary>
    /// Gets or sets the action selector for this menu item.
    /// </summary>
    public Selector? Action
    {
        get
        {
            var handle = ActionSelector;
            return handle != IntPtr.Zero ? new Selector(handle) : null;
        }
        set
        {
            // Clear any event registration if we're directly setting the action
            if (_activated != null)
            {
                NSMenuItemActionTarget.UnregisterHandler(Handle);
                _activated = null;
                TargetHandle = IntPtr.Zero;
            }
            
            ActionSelector = value?.Handle ?? IntPtr.Zero;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && Handle != IntPtr.Zero)
        {
            // Unregister from our dispatcher
            NSMenuItemActionTarget.UnregisterHandler(Handle);
        }
        
        base.Dispose(disposing);
    }
}
