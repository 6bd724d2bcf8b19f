/*
 * Keeps one shared ObjCClass for each named Objective-C class and hands it out through static
 * properties, so callers write Classes.NSString instead of building a new wrapper each time. Each
 * property is an expression-bodied getter that reads the Value of a matching private
 * Lazy<ObjCClass> field. That field's factory passes the class name as a string literal to the
 * ObjCClass constructor. The Lazy wrappers are all created when the type is first touched, but no
 * ObjCClass is built until its own property is read, and no property depends on another, so they
 * can be read in any order.
 */
namespace MacPlatformBindings.ObjectiveC;

/// <summary>
/// Lazy-initialized cache of commonly-used Objective-C classes.
/// Each property reads a lazily created ObjCClass so the runtime lookup
/// happens exactly once, on first access.
/// </summary>
public static class Classes
{
    /// <summary>
    /// A Lazy&lt;T&gt; built with only a factory uses thread-safe execution-and-publication mode,
    /// so when two threads read this property at once, only one runs the factory and both get the
    /// same instance; every later read returns that cached object. If the ObjCClass constructor
    /// throws, that exception is cached and rethrown on each later read rather than retried.
    /// </summary>
    public static ObjCClass NSObject            => _nsObject.Value;
    public static ObjCClass NSString            => _nsString.Value;
    public static ObjCClass NSArray             => _nsArray.Value;
    /// <summary>
    /// Classes.NSArray and Classes.NSMutableArray come from separate fields whose factories each
    /// call new, so the two properties always return distinct objects; mutable and immutable
    /// variants throughout this list work the same way.
    /// </summary>
    public static ObjCClass NSMutableArray      => _nsMutableArray.Value;
    public static ObjCClass NSDictionary        => _nsDictionary.Value;
    public static ObjCClass NSMutableDictionary => _nsMutableDictionary.Value;
    public static ObjCClass NSBundle            => _nsBundle.Value;
    public static ObjCClass NSUserDefaults      => _nsUserDefaults.Value;
    /// <summary>
    /// Reads _nsurl, the one field whose name is lower-cased rather than camel-cased, so a search
    /// for _nsURL will not find it.
    /// </summary>
    public static ObjCClass NSURL               => _nsurl.Value;
    public static ObjCClass NSProcessInfo       => _nsProcessInfo.Value;
    public static ObjCClass NSLocale            => _nsLocale.Value;
    public static ObjCClass NSDateFormatter     => _nsDateFormatter.Value;
    public static ObjCClass NSNotificationCenter        => _nsNotificationCenter.Value;
    public static ObjCClass NSDistributedNotificationCenter => _nsDistributedNotificationCenter.Value;
    public static ObjCClass NSAttributedString          => _nsAttributedString.Value;
    public static ObjCClass NSMutableAttributedString   => _nsMutableAttributedString.Value;
    public static ObjCClass NSData              => _nsData.Value;
    public static ObjCClass NSFileManager       => _nsFileManager.Value;
    public static ObjCClass NSApplication       => _nsApplication.Value;
    public static ObjCClass NSMenu              => _nsMenu.Value;
    public static ObjCClass NSMenuItem          => _nsMenuItem.Value;
    public static ObjCClass NSStatusBar         => _nsStatusBar.Value;
    public static ObjCClass NSStatusItem        => _nsStatusItem.Value;
    public static ObjCClass NSWindow            => _nsWindow.Value;
    public static ObjCClass NSView              => _nsView.Value;
    public static ObjCClass NSColor             => _nsColor.Value;
    public static ObjCClass NSAppearance        => _nsAppearance.Value;
    public static ObjCClass NSFont              => _nsFont.Value;
    public static ObjCClass NSScreen            => _nsScreen.Value;
    public static ObjCClass NSWorkspace         => _nsWorkspace.Value;
    public static ObjCClass NSAlert             => _nsAlert.Value;
    public static ObjCClass NSTextField         => _nsTextField.Value;
    public static ObjCClass NSButton            => _nsButton.Value;
    public static ObjCClass NSImage             => _nsImage.Value;
    public static ObjCClass NSParagraphStyle    => _nsParagraphStyle.Value;
    public static ObjCClass NSMutableParagraphStyle => _nsMutableParagraphStyle.Value;
    public static ObjCClass NSGraphicsContext   => _nsGraphicsContext.Value;
    public static ObjCClass NSTextStorage       => _nsTextStorage.Value;
    public static ObjCClass NSLayoutManager     => _nsLayoutManager.Value;
    public static ObjCClass NSTextContainer     => _nsTextContainer.Value;
    public static ObjCClass NSCursor            => _nsCursor.Value;
    public static ObjCClass NSTrackingArea      => _nsTrackingArea.Value;
    public static ObjCClass NSEvent             => _nsEvent.Value;
    public static ObjCClass NSPopover           => _nsPopover.Value;
    public static ObjCClass NSViewController    => _nsViewController.Value;
    public static ObjCClass NSTitlebarAccessoryViewController => _nsTitlebarAccessoryViewController.Value;
    /// <summary>
    /// The last four properties follow the same pattern as the rest; only the string passed to
    /// ObjCClass differs, so nothing here treats AVAudioPlayer or CWWiFiClient differently from the
    /// NS-prefixed classes.
    /// </summary>
    public static ObjCClass AVAudioPlayer       => _avAudioPlayer.Value;
    public static ObjCClass CWWiFiClient        => _cwWiFiClient.Value;
    public static ObjCClass NSUserNotification  => _nsUserNotification.Value;
    public static ObjCClass NSUserNotificationCenter => _nsUserNotificationCenter.Value;

    // ---- backing fields -------------------------------------------------

    private static readonly Lazy<ObjCClass> _nsObject            = new(() => new ObjCClass("NSObject"));
    /// <summary>
    /// To add a class, add a field here and a property above that reads it; the literal must be the
    /// exact, case-sensitive Objective-C class name, since it is the only input ObjCClass gets.
    /// These static readonly fields are assigned in textual order during type initialization, which
    /// stays cheap because each assignment only creates a Lazy, not an ObjCClass.
    /// </summary>
    private static readonly Lazy<ObjCClass> _nsString            = new(() => new ObjCClass("NSString"));
    private static readonly Lazy<ObjCClass> _nsArray             = new(() => new ObjCClass("NSArray"));
    private static readonly Lazy<ObjCClass> _nsMutableArray      = new(() => new ObjCClass("NSMutableArray"));
    private static readonly Lazy<ObjCClass> _nsDictionary        = new(() => new ObjCClass("NSDictionary"));
    private static readonly Lazy<ObjCClass> _nsMutableDictionary = new(() => new ObjCClass("NSMutableDictionary"));
    private static readonly Lazy<ObjCClass> _nsBundle            = new(() => new ObjCClass("NSBundle"));
    private static readonly Lazy<ObjCClass> _nsUserDefaults      = new(() => new ObjCClass("NSUserDefaults"));
    /// <summary>
    /// The literal keeps the all-capital NSURL spelling even though the field is _nsurl; the
    /// string, not the field name, is what reaches ObjCClass.
    /// </summary>
    private static readonly Lazy<ObjCClass> _nsurl               = new(() => new ObjCClass("NSURL"));
    private static readonly Lazy<ObjCClass> _nsProcessInfo       = new(() => new ObjCClass("NSProcessInfo"));
    private static readonly Lazy<ObjCClass> _nsLocale            = new(() => new ObjCClass("NSLocale"));
    private static readonly Lazy<ObjCClass> _nsDateFormatter     = new(() => new ObjCClass("NSDateFormatter"));
    private static readonly Lazy<ObjCClass> _nsNotificationCenter = new(() => new ObjCClass("NSNotificationCenter"));
    /// <summary>
    /// The distributed center and the plain NSNotificationCenter have separate fields and wrappers,
    /// so reading one property never constructs the other.
    /// </summary>
    private static readonly Lazy<ObjCClass> _nsDistributedNotificationCenter = new(() => new ObjCClass("NSDistributedNotificationCenter"));
    private static readonly Lazy<ObjCClass> _nsAttributedString      = new(() => new ObjCClass("NSAttributedString"));
    private static readonly Lazy<ObjCClass> _nsMutableAttributedString = new(() => new ObjCClass("NSMutableAttributedString"));
    private static readonly Lazy<ObjCClass> _nsData                  = new(() => new ObjCClass("NSData"));
    private static readonly Lazy<ObjCClass> _nsFileManager = new(() => new ObjCClass("NSFileManager"));
    private static readonly Lazy<ObjCClass> _nsApplication = new(() => new ObjCClass("NSApplication"));
    private static readonly Lazy<ObjCClass> _nsMenu        = new(() => new ObjCClass("NSMenu"));
    private static readonly Lazy<ObjCClass> _nsMenuItem    = new(() => new ObjCClass("NSMenuItem"));
    private static readonly Lazy<ObjCClass> _nsStatusBar   = new(() => new ObjCClass("NSStatusBar"));
    private static readonly Lazy<ObjCClass> _nsStatusItem  = new(() => new ObjCClass("NSStatusItem"));
    private static readonly Lazy<ObjCClass> _nsWindow      = new(() => new ObjCClass("NSWindow"));
    private static readonly Lazy<ObjCClass> _nsView        = new(() => new ObjCClass("NSView"));
    private static readonly Lazy<ObjCClass> _nsColor       = new(() => new ObjCClass("NSColor"));
    private static readonly Lazy<ObjCClass> _nsAppearance  = new(() => new ObjCClass("NSAppearance"));
    private static readonly Lazy<ObjCClass> _nsFont        = new(() => new ObjCClass("NSFont"));
    private static readonly Lazy<ObjCClass> _nsScreen      = new(() => new ObjCClass("NSScreen"));
    private static readonly Lazy<ObjCClass> _nsWorkspace   = new(() => new ObjCClass("NSWorkspace"));
    private static readonly Lazy<ObjCClass> _nsAlert       = new(() => new ObjCClass("NSAlert"));
    private static readonly Lazy<ObjCClass> _nsTextField   = new(() => new ObjCClass("NSTextField"));
    private static readonly Lazy<ObjCClass> _nsButton      = new(() => new ObjCClass("NSButton"));
    private static readonly Lazy<ObjCClass> _nsImage       = new(() => new ObjCClass("NSImage"));
    private static readonly Lazy<ObjCClass> _nsParagraphStyle        = new(() => new ObjCClass("NSParagraphStyle"));
    private static readonly Lazy<ObjCClass> _nsMutableParagraphStyle = new(() => new ObjCClass("NSMutableParagraphStyle"));
    private static readonly Lazy<ObjCClass> _nsGraphicsContext       = new(() => new ObjCClass("NSGraphicsContext"));
    private static readonly Lazy<ObjCClass> _nsTextStorage           = new(() => new ObjCClass("NSTextStorage"));
    private static readonly Lazy<ObjCClass> _nsLayoutManager         = new(() => new ObjCClass("NSLayoutManager"));
    private static readonly Lazy<ObjCClass> _nsTextContainer         = new(() => new ObjCClass("NSTextContainer"));
    private static readonly Lazy<ObjCClass> _nsCursor                = new(() => new ObjCClass("NSCursor"));
    private static readonly Lazy<ObjCClass> _nsTrackingArea          = new(() => new ObjCClass("NSTrackingArea"));
    private static readonly Lazy<ObjCClass> _nsEvent                 = new(() => new ObjCClass("NSEvent"));
    private static readonly Lazy<ObjCClass> _nsPopover               = new(() => new ObjCClass("NSPopover"));
    private static readonly Lazy<ObjCClass> _nsViewController        = new(() => new ObjCClass("NSViewController"));
    /// <summary>
    /// Because factories are deferred, merely referencing the Classes type does not construct this
    /// or any other ObjCClass; only reading NSTitlebarAccessoryViewController does.
    /// </summary>
    private static readonly Lazy<ObjCClass> _nsTitlebarAccessoryViewController = new(() => new ObjCClass("NSTitlebarAccessoryViewController"));
    private static readonly Lazy<ObjCClass> _avAudioPlayer = new(() => new ObjCClass("AVAudioPlayer"));
    private static readonly Lazy<ObjCClass> _cwWiFiClient  = new(() => new ObjCClass("CWWiFiClient"));
    private static readonly Lazy<ObjCClass> _nsUserNotification      = new(() => new ObjCClass("NSUserNotification"));
    /// <summary>
    /// The position of this field does not matter to any property, since every getter reads its
    /// field only when called, after type initialization has assigned all of them.
    /// </summary>
    private static readonly Lazy<ObjCClass> _nsUserNotificationCenter = new(() => new ObjCClass("NSUserNotificationCenter"));
}
