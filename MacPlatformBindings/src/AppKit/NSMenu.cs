/*
 * Wraps an AppKit menu object, sending every operation as an Objective-C message through
 * ObjCRuntime with selectors cached in static fields. Each member first checks Handle and, when it
 * is zero, returns null, zero or false, or does nothing. Items read back from the menu are wrapped
 * with ownsHandle false. Items passed in are used only through their handles. The Delegate
 * property keeps a managed reference to an NSMenuDelegate and also installs that object's handle
 * as the native delegate, which is how menu open and close callbacks reach managed code.
 */
using System.Collections.Generic;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSMenu : NSObject
{
    private static readonly Selector _initWithTitle = new ("initWithTitle:");
    private static readonly Selector _title = new ("title");
    private static readonly Selector _setTitle = new ("setTitle:");
    private static readonly Selector _addItem = new ("addItem:");
    private static readonly Selector _insertItemAtIndex = new ("insertItem:atIndex:");
    private static readonly Selector _removeItem = new ("removeItem:");
    private static readonly Selector _removeItemAtIndex = new ("removeItemAtIndex:");
    private static readonly Selector _removeAllItems = new ("removeAllItems");
    private static readonly Selector _itemAtIndex = new ("itemAtIndex:");
    private static readonly Selector _itemWithTitle = new ("itemWithTitle:");
    private static readonly Selector _numberOfItems = new ("numberOfItems");
    private static readonly Selector _itemArray = new ("itemArray");
    private static readonly Selector _autoenablesItems = new ("autoenablesItems");
    private static readonly Selector _setAutoenablesItems = new ("setAutoenablesItems:");
    private static readonly Selector _delegate = new ("delegate");
    private static readonly Selector _setDelegate = new ("setDelegate:");
    private static readonly Selector _update = new ("update");
    private static readonly Selector _cancelTracking = new ("cancelTracking");
    private static readonly Selector _cancelTrackingWithoutAnimation = new ("cancelTrackingWithoutAnimation");

    /// <summary>
    /// This field keeps the managed delegate reachable from this menu for as long as it is
    /// installed. The native side holds only its handle.
    /// </summary>
    private NSMenuDelegate? _managedDelegate;

    public NSMenu()
    {
        nint allocHandle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            MacPlatformBindings.ObjectiveC.Classes.NSMenu,
            MacPlatformBindings.ObjectiveC.Selectors.Alloc);
        // The init result, not allocHandle, becomes Handle. This constructor does not check for a
        // zero result, unlike NSImage's data constructor.
        Handle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            allocHandle,
            MacPlatformBindings.ObjectiveC.Selectors.Init);
    }

    public NSMenu(string title)
    {
        nint clsHandle = MacPlatformBindings.ObjectiveC.Classes.NSMenu;
        nint allocHandle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            clsHandle,
            MacPlatformBindings.ObjectiveC.Selectors.Alloc);
        // The temporary NSString is disposed when the constructor returns, after initWithTitle:
        // has consumed it.
        using var nsTitle = new NSString(title);
        Handle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
            allocHandle,
            _initWithTitle,
            nsTitle.Handle);
    }

    /// <summary>
    /// Wraps an existing native handle owned by the system (for example, the application's main menu).
    /// </summary>
    protected NSMenu(nint handle, bool ownsHandle = true) : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// Wraps an existing native handle owned by the system (for example, the application's main menu).
    /// </summary>
    public static new NSMenu? Wrap(nint handle, bool ownsHandle = true)
    {
        // A zero handle gives null. Otherwise the caller's ownsHandle flag is passed to the base
        // wrapper unchanged.
        return handle == nint.Zero ? null : new NSMenu(handle, ownsHandle);
    }

    public string? Title
    {
        get
        {
            if (Handle == IntPtr.Zero)
                return null;

            nint nsTitle = MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
                Handle,
                _title);
            // Conversion of the returned native string pointer is left to NSString.ToManaged.
            return NSString.ToManaged(nsTitle);
        }
        set
        {
            if (Handle == IntPtr.Zero)
                return;

            // A null value is sent as an empty string. The null-conditional on the next line sends
            // a zero pointer if FromString itself yields null.
            using var nsTitle = NSString.FromString(value ?? string.Empty);
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
                Handle,
                _setTitle,
                nsTitle?.Handle ?? IntPtr.Zero);
        }
    }

    public nint Count
    {
        get
        {
            if (Handle == IntPtr.Zero)
                return 0;
            // The native item count, or 0 when there is no handle.
            return MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_nint(
                Handle,
                _numberOfItems);
        }
    }

    public bool AutoenablesItems
    {
        get
        {
            if (Handle == IntPtr.Zero)
                return false;
            return MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_bool(
                Handle,
                _autoenablesItems);
        }
        set
        {
            if (Handle == IntPtr.Zero)
                return;
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void_bool(
                Handle,
                _setAutoenablesItems,
                value);
        }
    }

    /// <summary>
    /// This is an alias with different capitalisation that reads and writes the same native
    /// property through AutoenablesItems.
    /// </summary>
    public bool AutoEnablesItems
    {
        get => AutoenablesItems;
        set => AutoenablesItems = value;
    }

    /// <summary>
    /// This is the raw native delegate pointer. Setting it directly bypasses _managedDelegate, so
    /// the Delegate getter will not reflect such a change.
    /// </summary>
    public nint DelegateHandle
    {
        get
        {
            if (Handle == IntPtr.Zero)
                return IntPtr.Zero;
            return MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
                Handle,
                _delegate);
        }
        set
        {
            if (Handle == IntPtr.Zero)
                return;
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
                Handle,
                _setDelegate,
                value);
        }
    }

    /// <summary>
    /// Native menu delegate (IntPtr-based base class).
    /// </summary>
    public NSMenuDelegate? Delegate
    {
        get => _managedDelegate;
        set
        {
            // The managed reference is stored before the native delegate is set, and assigning
            // null clears both. For example, setting null sends setDelegate: with a zero pointer.
            _managedDelegate = value;
            DelegateHandle = value?.Handle ?? IntPtr.Zero;

            if (value != null)
            {
                // After this call the delegate object's finalizer does not run, so its native
                // cleanup depends on an explicit Dispose. Reassigning the property does not
                // re-register the previous delegate for finalization.
                GC.SuppressFinalize(value);
            }
        }
    }

    public void AddItem(NSMenuItem item)
    {
        // A null item or a missing handle makes this a silent no-op rather than an exception.
        if (Handle == IntPtr.Zero || item == null)
            return;
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
            Handle,
            _addItem,
            item.Handle);
    }

    public void InsertItem(NSMenuItem item, nint index)
    {
        if (Handle == IntPtr.Zero || item == null)
            return;
        // The index is passed through unchecked. Range rules are left to AppKit.
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void_IntPtr_nint(
            Handle,
            _insertItemAtIndex,
            item.Handle,
            index);
    }

    public void RemoveItem(NSMenuItem item)
    {
        if (Handle == IntPtr.Zero || item == null)
            return;
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
            Handle,
            _removeItem,
            item.Handle);
    }

    public void RemoveItemAt(nint index)
    {
        // As with InsertItem, no bounds check is made here on the index.
        if (Handle == IntPtr.Zero)
            return;
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void_nint(
            Handle,
            _removeItemAtIndex,
            index);
    }

    public void RemoveAllItems()
    {
        if (Handle == IntPtr.Zero)
            return;
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
            Handle,
            _removeAllItems);
    }

    public NSMenuItem? ItemAt(nint index)
    {
        if (Handle == IntPtr.Zero)
            return null;
        // Whatever NSMenuItem.Wrap returns for the native pointer is passed through, so the result
        // may be null.
        return NSMenuItem.Wrap(
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
                Handle,
                _itemAtIndex,
                index),
            ownsHandle: false); // AppKit owns these items
    }

    public NSMenuItem? ItemWithTitle(string title)
    {
        // A null or empty title returns null without sending itemWithTitle:.
        if (Handle == IntPtr.Zero || string.IsNullOrEmpty(title))
            return null;

        // The NSString lives until the method returns, which covers the native lookup call.
        using var nsTitle = new NSString(title);
        return NSMenuItem.Wrap(
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_IntPtr(
                Handle,
                _itemWithTitle,
                nsTitle.Handle),
            ownsHandle: false); // AppKit owns these items
    }

    // ========================================================================
    // Indexer
    // ========================================================================

    /// <summary>
    /// Gets the menu item at the specified index.
    /// </summary>
    /// <param name="index">The zero-based index of the item to retrieve.</param>
    /// <returns>The <see cref="NSMenuItem"/> at the specified index.</returns>
    public NSMenuItem? this[nint index]
    {
        // The indexer is the same call as ItemAt, with the same nullable result.
        get => ItemAt(index);
    }

    // ========================================================================
    // Enumerable Support
    // ========================================================================

    /// <summary>
    /// Gets an enumerable collection of all items in the menu.
    /// </summary>
    public IEnumerable<NSMenuItem> Items
    {
        get
        {
            // This is a lazy iterator. Count is read once, when enumeration first advances, and
            // fixes the loop bound. Items added or removed while enumerating are not reflected in
            // it.
            nint count = Count;
            for (nint i = 0; i < count; i++)
            {
                var item = ItemAt(i);
                // Null results are skipped rather than yielded. For example, with a count of 3 and
                // a null at index 1, only items 0 and 2 are produced, each as a new non-owning
                // wrapper.
                if (item != null)
                    yield return item;
            }
        }
    }

    // ========================================================================
    // Validation and Update
    // ========================================================================

    public void Update()
    {
        if (Handle == IntPtr.Zero)
            return;
        // The menu is asked to refresh itself, for example its items' enabled state. No managed
        // state changes.
        MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
            Handle,
            _update);
    }

    public void CancelTracking()
    {
        // This does nothing when there is no handle. The WithoutAnimation variant below differs
        // only in the selector sent.
        if (Handle != IntPtr.Zero)
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
                Handle,
                _cancelTracking);
    }

    public void CancelTrackingWithoutAnimation()
    {
        if (Handle != IntPtr.Zero)
            MacPlatformBindings.ObjectiveC.ObjCRuntime.objc_msgSend_void(
                Handle,
                _cancelTrackingWithoutAnimation);
    }
}
