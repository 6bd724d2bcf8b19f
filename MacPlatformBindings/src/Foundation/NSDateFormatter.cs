using System;
using System.Text.RegularExpressions;
using MacPlatformBindings.ObjectiveC;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Provides methods for creating, interpreting, and converting strings representing date and time values,
/// and for customizing the appearance of these strings as required by different customs, regions, languages, and conventions.
/// </summary>
public class NSDateFormatter : NSObject
{
    private static readonly Selector _alloc = new Selector("alloc");
    private static readonly Selector _init = new Selector("init");
    private static readonly Selector _setDateStyle = new Selector("setDateStyle:");
    private static readonly Selector _setTimeStyle = new Selector("setTimeStyle:");
    private static readonly Selector _dateFormat = new Selector("dateFormat");

    protected NSDateFormatter(nint handle, bool ownsHandle = true)
        : base(handle, ownsHandle)
    {
    }

    /// <summary>
    /// With the defaults, the pattern is time-only in the short style.
    /// </summary>
    public static NSDateFormatter Create(
        NSDateFormatterStyle dateStyle = NSDateFormatterStyle.None,
        NSDateFormatterStyle timeStyle = NSDateFormatterStyle.Short)
    {
        // This is alloc followed by init. The resulting object is owned by the wrapper created
        // below.
        var instance = ObjCRuntime.objc_msgSend_IntPtr(
            ObjCRuntime.objc_msgSend_IntPtr((nint)Classes.NSDateFormatter, _alloc),
            _init);

        var formatter = new NSDateFormatter(instance, ownsHandle: true);
        formatter.DateStyle = dateStyle;
        formatter.TimeStyle = timeStyle;
        return formatter;
    }

    public NSDateFormatterStyle DateStyle
    {
        set
        {
            // The enum is widened through ulong to nint for the NSInteger-sized argument.
            ObjCRuntime.objc_msgSend_void_nint(Handle, _setDateStyle, (nint)(ulong)value);
        }
    }

    public NSDateFormatterStyle TimeStyle
    {
        set
        {
            ObjCRuntime.objc_msgSend_void_nint(Handle, _setTimeStyle, (nint)(ulong)value);
        }
    }

    public string? DateFormat
    {
        get
        {
            if (Handle == IntPtr.Zero) return null;
            var format = ObjCRuntime.objc_msgSend_IntPtr(Handle, _dateFormat);
            return NSString.ToManaged(format);
        }
    }

    /// <summary>
    /// Gets the time format string for the current user culture (like Windows GetLocaleInfoEx with LOCALE_SSHORTTIME).
    /// Converts ICU pattern (h:mm a) to .NET format (h:mm tt).
    /// </summary>
    public static string GetUserShortTimePattern()
    {
        // The formatter is disposed when the method returns, after its pattern has been read.
        using var formatter = Create(NSDateFormatterStyle.None, NSDateFormatterStyle.Short);
        var format = formatter.DateFormat;
        // If the runtime returns no pattern, this fixed fallback is converted instead.
        return ConvertIcuToNetFormat(format ?? "h:mm a");
    }

    /// <summary>
    /// Gets the medium time format string for the current user culture.
    /// Converts ICU pattern (h:mm:ss a) to .NET format (h:mm:ss tt).
    /// </summary>
    public static string GetUserMediumTimePattern()
    {
        using var formatter = Create(NSDateFormatterStyle.None, NSDateFormatterStyle.Medium);
        var format = formatter.DateFormat;
        return ConvertIcuToNetFormat(format ?? "h:mm:ss a");
    }

    /// <summary>
    /// Gets the short date format string for the current user culture.
    /// </summary>
    public static string GetUserShortDatePattern()
    {
        using var formatter = Create(NSDateFormatterStyle.Short, NSDateFormatterStyle.None);
        return ConvertIcuToNetFormat(formatter.DateFormat ?? "M/d/yy");
    }

    /// <summary>
    /// Gets the long date format for the current user culture.
    /// </summary>
    public static string GetUserLongDatePattern()
    {
        using var formatter = Create(NSDateFormatterStyle.Long, NSDateFormatterStyle.None);
        // ICU "y" is the full year, while .NET reads a lone "y" as a two-digit year.
        return Regex.Replace(ConvertIcuToNetFormat(formatter.DateFormat ?? "MMMM d, yyyy"), "(?<!y)y(?!y)", "yyyy");
    }

    /// <summary>
    /// Converts ICU date format pattern to .NET format.
    /// </summary>
    private static string ConvertIcuToNetFormat(string icuFormat)
    {
        // Only the AM/PM marker "a" is rewritten; every other pattern letter passes through
        // unchanged. For example, "h:mm a" becomes "h:mm tt" and "a h:mm" becomes "tt h:mm".
        var result = icuFormat;

        // Convert ' a' (space before lowercase a) to ' tt'
        result = result.Replace(" a", " tt");

        // Convert '\u202Fa' (narrow no-break space + a) to '\u202Ftt'
        result = result.Replace("\u202Fa", "\u202Ftt");

        // Convert trailing 'a' at end of string to 'tt'
        if (result.EndsWith("a") && !result.EndsWith("tt"))
        {
            // Handles a marker with no separator before it, e.g. "h:mma" becomes "h:mmtt".
            result = result.Substring(0, result.Length - 1) + "tt";
        }

        // Convert leading 'a' at start of string to 'tt'
        if (result.StartsWith("a "))
        {
            // Substring(1) keeps the space that follows the marker.
            result = "tt" + result.Substring(1);
        }

        return result;
    }
}
