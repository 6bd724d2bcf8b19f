/*
 * Reads the identifier, language, country and currency strings of an Objective-C locale. The
 * current and system locales are each fetched from the class once and cached in static fields with
 * ownsHandle false, so later reads return the same wrapper without messaging the runtime. Every
 * string getter returns null for a zero handle and otherwise converts the returned NSString
 * through NSString.ToManaged.
 */
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

public class NSLocale : NSObject
{
    private static readonly Selector
        _currentLocale = new("currentLocale"),
        _systemLocale = new("systemLocale"),
        _autoupdatingCurrentLocale = new("autoupdatingCurrentLocale"),
        _localeIdentifier = new("localeIdentifier"),
        _languageCode = new("languageCode"),
        _countryCode = new("countryCode"),
        _currencyCode = new("currencyCode"),
        _currencySymbol = new("currencySymbol"),
        _calendarIdentifier = new("calendarIdentifier");

    private static NSLocale? _current;
    private static NSLocale? _system;

    /// <summary>
    /// Protected, so within this code instances come only from the static accessors or from
    /// subclasses.
    /// </summary>
    protected NSLocale(nint handle, bool ownsHandle = true) : base(handle, ownsHandle) { }

    public static NSLocale CurrentLocale
    {
        get
        {
            // Only the first read messages the class; later reads reuse that handle even if the
            // runtime would now return a different locale.
            _current ??= new NSLocale(ObjCRuntime.objc_msgSend_IntPtr(Classes.NSLocale, _currentLocale), false);
            return _current;
        }
    }

    public static NSLocale SystemLocale
    {
        get
        {
            _system ??= new NSLocale(ObjCRuntime.objc_msgSend_IntPtr(Classes.NSLocale, _systemLocale), false);
            return _system;
        }
    }

    /// <summary>
    /// Returns the identifier string as the runtime reports it, with no reformatting.
    /// </summary>
    public string? LocaleIdentifier
    {
        get
        {
            if (Handle == nint.Zero)
                return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _localeIdentifier);
            return NSString.ToManaged(h);
        }
    }

    public string? LanguageCode
    {
        get
        {
            if (Handle == nint.Zero)
                return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _languageCode);
            return NSString.ToManaged(h);
        }
    }

    public string? CountryCode
    {
        get
        {
            if (Handle == nint.Zero)
                return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _countryCode);
            return NSString.ToManaged(h);
        }
    }

    public string? CurrencyCode
    {
        get
        {
            if (Handle == nint.Zero)
                return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _currencyCode);
            return NSString.ToManaged(h);
        }
    }

    public string? CurrencySymbol
    {
        get
        {
            if (Handle == nint.Zero)
                return null;
            var h = ObjCRuntime.objc_msgSend_IntPtr(Handle, _currencySymbol);
            return NSString.ToManaged(h);
        }
    }
}
