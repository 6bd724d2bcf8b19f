using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.ObjectiveC;

public static class Selectors
{
    /// <summary>Allocate a new object.</summary>
    public static readonly Selector Alloc = new("alloc");

    /// <summary>Initialise an allocated object instance.</summary>
    public static readonly Selector Init = new("init");

    /// <summary>Increment retain count.</summary>
    public static readonly Selector Retain = new("retain");

    /// <summary>Decrement retain count; release if zero.</summary>
    public static readonly Selector Release = new("release");

    /// <summary>Schedule a release in the next autorelease pool drain.</summary>
    public static readonly Selector Autorelease = new("autorelease");

    /// <summary>Called when retain count reaches zero.</summary>
    public static readonly Selector Dealloc = new("dealloc");

    /// <summary>Return the current retain count.</summary>
    public static readonly Selector RetainCount = new("retainCount");

    /// <summary>Human-readable description of the object.</summary>
    public static readonly Selector Description = new("description");

    /// <summary>Debug description (falls back to description).</summary>
    public static readonly Selector DebugDescription = new("debugDescription");

    /// <summary>Return the class of the object.</summary>
    public static readonly Selector Class = new("class");

    /// <summary>Return the superclass.</summary>
    public static readonly Selector Superclass = new("superclass");

    /// <summary>Ask the object if it responds to a selector.</summary>
    public static readonly Selector RespondsToSelector = new("respondsToSelector:");

    /// <summary>Perform a selector with no arguments.</summary>
    public static readonly Selector PerformSelector = new("performSelector:");

    /// <summary>Return an NUL-terminated UTF-8 C string.</summary>
    public static readonly Selector UTF8String = new("UTF8String");

    /// <summary>Return the character count.</summary>
    public static readonly Selector Length = new("length");

    /// <summary>Create a string from a UTF-8 C string.</summary>
    public static readonly Selector InitWithUTF8String = new("initWithUTF8String:");

    /// <summary>Return the integer count of the collection.</summary>
    public static readonly Selector Count = new("count");

    /// <summary>Return the object at a zero-based index.</summary>
    public static readonly Selector ObjectAtIndex = new("objectAtIndex:");

    /// <summary>Return the object for a given string key.</summary>
    public static readonly Selector ObjectForKey = new("objectForKey:");

    /// <summary>Return the singleton application instance.</summary>
    public static readonly Selector SharedApplication = new("sharedApplication");

    /// <summary>Return the application's main menu.</summary>
    public static readonly Selector MainMenu = new("mainMenu");

    /// <summary>Replace the application's main menu.</summary>
    public static readonly Selector SetMainMenu = new("setMainMenu:");

    /// <summary>Return the main bundle of the application.</summary>
    public static readonly Selector MainBundle = new("mainBundle");

    /// <summary>Return the path to the bundle.</summary>
    public static readonly Selector BundlePath = new("bundlePath");

    /// <summary>Return the shared resource directory path.</summary>
    public static readonly Selector ResourcePath = new("resourcePath");

    /// <summary>Return the bundle's Info.plist dictionary.</summary>
    public static readonly Selector InfoDictionary = new("infoDictionary");

    /// <summary>Return the user's standard preferences domain.</summary>
    public static readonly Selector StandardUserDefaults = new("standardUserDefaults");

    /// <summary>Retrieve a string preference by key.</summary>
    public static readonly Selector StringForKey = new("stringForKey:");

    /// <summary>Store an object preference by key.</summary>
    public static readonly Selector SetObjectForKey = new("setObject:forKey:");

    /// <summary>Remove a stored preference by key.</summary>
    public static readonly Selector RemoveObjectForKey = new("removeObjectForKey:");

    /// <summary>Flush defaults to disk.</summary>
    public static readonly Selector Synchronize = new("synchronize");

    /// <summary>Append a menu item to the menu.</summary>
    public static readonly Selector AddItem = new("addItem:");

    /// <summary>Remove all items from the menu.</summary>
    public static readonly Selector RemoveAllItems = new("removeAllItems");

    /// <summary>Return the menu item at a given index.</summary>
    public static readonly Selector ItemAtIndex = new("itemAtIndex:");

    /// <summary>Return the number of items in the menu.</summary>
    public static readonly Selector NumberOfItems = new("numberOfItems");

    /// <summary>Toggle automatic enabling/disabling of menu items.</summary>
    public static readonly Selector SetAutoenablesItems = new("setAutoenablesItems:");

    /// <summary>Return the title string of an NSMenu or NSMenuItem.</summary>
    public static readonly Selector Title = new("title");

    /// <summary>Set the title string of an NSMenu or NSMenuItem.</summary>
    public static readonly Selector SetTitle = new("setTitle:");

    /// <summary>Return the keyboard shortcut string.</summary>
    public static readonly Selector KeyEquivalent = new("keyEquivalent");

    /// <summary>Set the keyboard shortcut string.</summary>
    public static readonly Selector SetKeyEquivalent = new("setKeyEquivalent:");

    /// <summary>Query whether the menu item is enabled.</summary>
    public static readonly Selector IsEnabled = new("isEnabled");

    /// <summary>Enable or disable the menu item.</summary>
    public static readonly Selector SetEnabled = new("setEnabled:");

    /// <summary>Query whether the menu item is hidden.</summary>
    public static readonly Selector IsHidden = new("isHidden");

    /// <summary>Hide or show the menu item.</summary>
    public static readonly Selector SetHidden = new("setHidden:");

    /// <summary>Return the submenu of an NSMenuItem.</summary>
    public static readonly Selector Submenu = new("submenu");

    /// <summary>Replace the submenu of an NSMenuItem.</summary>
    public static readonly Selector SetSubmenu = new("setSubmenu:");

    /// <summary>Return the target (delegate) of the menu item's action.</summary>
    public static readonly Selector Target = new("target");

    /// <summary>Set the target (delegate) of the menu item's action.</summary>
    public static readonly Selector SetTarget = new("setTarget:");

    /// <summary>Return the action selector invoked by the menu item.</summary>
    public static readonly Selector Action = new("action");

    /// <summary>Set the action selector invoked by the menu item.</summary>
    public static readonly Selector SetAction = new("setAction:");

    /// <summary>Set the delegate of an object.</summary>
    public static readonly Selector SetDelegate = new("setDelegate:");
}
