/*
 * Looks up AppKit appearance objects by name and picks the light or dark one from the user's
 * interface style default, wrapping each result as a managed NSAppearance.
 */
using System;
using MacPlatformBindings.Foundation;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.AppKit;

public class NSAppearance : NSObject
{
    protected internal NSAppearance(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    private static readonly Selector _appearanceNamed = new("appearanceNamed:");

    public const string NameAqua = "NSAppearanceNameAqua";
    public const string NameDarkAqua = "NSAppearanceNameDarkAqua";

    public static NSAppearance? Named(string name)
    {
        using var nameStr = NSString.FromString(name);
        var result = ObjCRuntime.objc_msgSend_IntPtr(
            Classes.NSAppearance, _appearanceNamed, nameStr?.Handle ?? IntPtr.Zero);
        if (result == IntPtr.Zero) return null;
        // appearanceNamed: is not an alloc, new or copy method, so the caller does not own the
        // result; it is retained before being wrapped with ownsHandle true.
        ObjCRuntime.objc_msgSend_IntPtr(result, Selectors.Retain);
        return new NSAppearance(result);
    }

    public static NSAppearance? System
    {
        get
        {
            var defaults = NSUserDefaults.StandardUserDefaults;
            var style = defaults.StringForKey("AppleInterfaceStyle");
            // Any value other than "Dark", including a null result, gives the light Aqua name.
            var appearanceName = style == "Dark" ? NameDarkAqua : NameAqua;
            return Named(appearanceName);
        }
    }
}
