using MacPlatformBindings.ObjectiveC;
using MacPlatformBindings.Foundation;

namespace MacPlatformBindings.AppKit;

/// <summary>
/// Wraps an AppKit alert. The public constructor creates and owns a new native instance.
/// </summary>
public class NSAlert : NSObject {

  private static readonly IntPtr _nsAlertClass = ObjCRuntime.objc_getClass("NSAlert");

  private static readonly Selector _alertWithMessage = new Selector("alertWithMessageText:defaultButton:alternateButton:otherButton:informativeTextWithFormat:");
  private static readonly Selector _messageText = new Selector("messageText");
  private static readonly Selector _setMessageText = new Selector("setMessageText:");
  private static readonly Selector _informativeText = new Selector("informativeText");
  private static readonly Selector _setInformativeText = new Selector("setInformativeText:");
  private static readonly Selector _alertStyle = new Selector("alertStyle");
  private static readonly Selector _setAlertStyle = new Selector("setAlertStyle:");
  private static readonly Selector _icon = new Selector("icon");
  private static readonly Selector _setIcon = new Selector("setIcon:");
  private static readonly Selector _addButton = new Selector("addButtonWithTitle:");
  private static readonly Selector _buttons = new Selector("buttons");
  private static readonly Selector _runModal = new Selector("runModal");
  private static readonly Selector _showsSuppressionButton = new Selector("showsSuppressionButton");
  private static readonly Selector _setShowsSuppressionButton = new Selector("setShowsSuppressionButton:");
  private static readonly Selector _suppressionButton = new Selector("suppressionButton");
  private static readonly Selector _window = new Selector("window");
  private static readonly Selector _layout = new Selector("layout");
  private static readonly Selector _accessoryView = new Selector("accessoryView");
  private static readonly Selector _setAccessoryView = new Selector("setAccessoryView:");

  /// <summary>
  /// Creates a blank alert.
  /// </summary>
  public NSAlert() : base(IntPtr.Zero, true) {
    // The base constructor gets zero, and the handle is set after alloc and init return a +1
    // instance.
    nint allocHandle = ObjCRuntime.objc_msgSend_IntPtr(_nsAlertClass, Selectors.Alloc);
    Handle = ObjCRuntime.objc_msgSend_IntPtr(allocHandle, Selectors.Init);
  }

  /// <summary>
  /// Creates an NSAlert from an existing Objective-C instance.
  /// </summary>
  /// <param name="handle">The native instance pointer.</param>
  /// <param name="ownsHandle">Whether this managed object owns the native instance.</param>
  protected NSAlert(nint handle, bool ownsHandle = false) : base(handle, ownsHandle) {
  }

  /// <summary>
  /// Gets or sets the message text.
  /// </summary>
  public string? MessageText {
    get {
      if (Handle == nint.Zero) return null;
      return NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, _messageText));
    }
    set {
      if (Handle == nint.Zero) return;
      // Null is sent as an empty string, so the getter then returns "" rather than null. The
      // temporary string is disposed right after the call, which relies on the alert copying or
      // retaining it.
      using var nsString = new NSString(value ?? "");
      ObjCRuntime.objc_msgSend_void(Handle, _setMessageText, nsString.Handle);
    }
  }

  /// <summary>
  /// Gets or sets the informative text.
  /// </summary>
  public string? InformativeText {
    get {
      if (Handle == nint.Zero) return null;
      return NSString.ToManaged(ObjCRuntime.objc_msgSend_IntPtr(Handle, _informativeText));
    }
    set {
      if (Handle == nint.Zero) return;
      using var nsString = new NSString(value ?? "");
      ObjCRuntime.objc_msgSend_void(Handle, _setInformativeText, nsString.Handle);
    }
  }

  /// <summary>
  /// Gets or sets the alert style.
  /// </summary>
  public NSAlertStyle AlertStyle {
    get {
      // With no native instance, the style is reported as Warning.
      if (Handle == nint.Zero) return NSAlertStyle.Warning;
      // The value is read as unsigned and cast through long; style values are small and
      // non-negative.
      return (NSAlertStyle)(long)ObjCRuntime.objc_msgSend_nuint(Handle, _alertStyle);
    }
    set {
      if (Handle != nint.Zero) ObjCRuntime.objc_msgSend_void_nint(Handle, _setAlertStyle, (nint)(long)value);
    }
  }

  /// <summary>
  /// Gets or sets the icon.
  /// </summary>
  public NSImage? Icon {
    get {
      if (Handle == nint.Zero) return null;
      var iconHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _icon);
      // Getters return references the caller does not own, so the wrapper must not release them.
      return iconHandle != nint.Zero ? new NSImage(iconHandle, ownsHandle: false) : null;
    }
    set {
      if (Handle != nint.Zero) ObjCRuntime.objc_msgSend_void(Handle, _setIcon, value?.Handle ?? nint.Zero);
    }
  }

  /// <summary>
  /// Gets or sets whether the suppression button is shown.
  /// </summary>
  public bool ShowsSuppressionButton {
    get => Handle != nint.Zero && ObjCRuntime.objc_msgSend_bool(Handle, _showsSuppressionButton);
    set { if (Handle != nint.Zero) ObjCRuntime.objc_msgSend_void_bool(Handle, _setShowsSuppressionButton, value); }
  }

  /// <summary>
  /// Gets the suppression button.
  /// </summary>
  public NSButton? SuppressionButton {
    get {
      if (Handle == nint.Zero) return null;
      var btnHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _suppressionButton);
      // The alert keeps the button; the wrapper only refers to it.
      return btnHandle != nint.Zero ? new NSAlertButton(btnHandle) : null;
    }
  }

  /// <summary>
  /// Gets or sets a custom view to display as an accessory view.
  /// </summary>
  public NSView? AccessoryView {
    get {
      if (Handle == nint.Zero) return null;
      var viewHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _accessoryView);
      return viewHandle != nint.Zero ? new NSView(viewHandle, ownsHandle: false) : null;
    }
    // The alert keeps its own reference to the accessory view.
    set { if (Handle != nint.Zero) ObjCRuntime.objc_msgSend_void(Handle, _setAccessoryView, value?.Handle ?? nint.Zero); }
  }

  /// <summary>
  /// Adds a button with the specified title.
  /// </summary>
  public NSButton AddButton(string title) {
    // Buttons map to responses in the order they are added: the first returns 1000, the second
    // 1001, the third 1002, and each further button one more.
    using var nsTitle = new NSString(title);
    return new NSAlertButton(ObjCRuntime.objc_msgSend_IntPtr(Handle, _addButton, nsTitle.Handle));
  }

  /// <summary>
  /// Gets the buttons in the alert.
  /// </summary>
  public NSButton[] Buttons {
    get {
      if (Handle == nint.Zero) return [];
      var arrayHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _buttons);
      if (arrayHandle == nint.Zero) return [];
      // This is a snapshot taken at call time. Buttons added later are not included.
      var count = (int)ObjCRuntime.objc_msgSend_nuint(arrayHandle, new Selector("count"));
      var buttons = new NSButton[count];
      var objectAtIndexSelector = new Selector("objectAtIndex:");
      for (int i = 0; i < count; i++) {
        var btnHandle = ObjCRuntime.objc_msgSend_IntPtr_nuint(arrayHandle, objectAtIndexSelector, (nuint)i);
        buttons[i] = new NSAlertButton(btnHandle);
      }
      return buttons;
    }
  }

  /// <summary>
  /// Gets the alert's window used for modal presentation.
  /// </summary>
  public NSWindow? Window {
    get {
      if (Handle == nint.Zero) return null;
      var windowHandle = ObjCRuntime.objc_msgSend_IntPtr(Handle, _window);
      return windowHandle != nint.Zero ? new NSWindow(windowHandle, ownsHandle: false) : null;
    }
  }

  /// <summary>
  /// Sizes the alert to its appropriate size and lays out subviews.
  /// </summary>
  public void Layout() {
    // Only needed to read final sizes before RunModal, which lays out by itself.
    if (Handle != nint.Zero) ObjCRuntime.objc_msgSend_void(Handle, _layout);
  }

  /// <summary>
  /// Runs the alert as a modal dialog.
  /// </summary>
  /// <returns>The response code: NSAlertFirstButtonReturn (1000), NSAlertSecondButtonReturn (1001), NSAlertThirdButtonReturn (1002).</returns>
  public nint RunModal() {
    // Zero matches no button response, since button codes start at 1000.
    if (Handle == nint.Zero) return 0;
    return ObjCRuntime.objc_msgSend_nint(Handle, _runModal);
  }
}
