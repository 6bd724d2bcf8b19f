using System;
using System.Windows.Input;
using QuaneniaSoftware.UI.Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a control that is used to display a notification or message to the user.
/// </summary>
[PseudoClasses(":wrapped")]
[PseudoClasses(":information", ":success", ":warning", ":error")]
[TemplatePart("PART_ActionPresenter", typeof(InputElement))]
[TemplatePart("PART_CloseButton", typeof(Button))]
[TemplatePart("PART_ContentPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_IconPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_MessageElement", typeof(InputElement))]
[TemplatePart("PART_TitleElement", typeof(InputElement))]
public partial class InfoBar : ContentControl
{
  /// <summary>Identifies the <see cref="Action"/> property.</summary>
  public static readonly StyledProperty<object?> ActionProperty =
    AvaloniaProperty.Register<InfoBar, object?>(nameof(Action));
  /// <summary>Identifies the <c>ActionTemplate</c> property.</summary>
  public static readonly StyledProperty<IDataTemplate?> ActionTemplateProperty =
    AvaloniaProperty.Register<InfoBar, IDataTemplate?>("ActionTemplate");
  /// <summary>Identifies the <see cref="CanClose"/> property.</summary>
  public static readonly StyledProperty<bool> CanCloseProperty =
    AvaloniaProperty.Register<InfoBar, bool>(nameof(CanClose), true);
  /// <summary>Identifies the <see cref="CloseButtonCommand"/> property.</summary>
  public static readonly StyledProperty<ICommand?> CloseButtonCommandProperty =
    AvaloniaProperty.Register<InfoBar, ICommand?>(nameof(CloseButtonCommand));
  /// <summary>Identifies the <see cref="CloseButtonCommandParameter"/> property.</summary>
  public static readonly StyledProperty<object?> CloseButtonCommandParameterProperty =
    AvaloniaProperty.Register<InfoBar, object?>(nameof(CloseButtonCommandParameter));
  /// <summary>Identifies the <see cref="CloseButtonTheme"/> property.</summary>
  public static readonly StyledProperty<ControlTheme?> CloseButtonThemeProperty =
    AvaloniaProperty.Register<InfoBar, ControlTheme?>(nameof(CloseButtonTheme));
  /// <summary>Identifies the <see cref="IsAnimationEnabled"/> property.</summary>
  public static readonly StyledProperty<bool> IsAnimationEnabledProperty =
    ThemeProperties.IsAnimationEnabledProperty.AddOwner<InfoBar>();
  /// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
  public static readonly StyledProperty<bool> IsOpenProperty =
    AvaloniaProperty.Register<InfoBar, bool>(nameof(IsOpen), true, defaultBindingMode: BindingMode.TwoWay, coerce: OnCoerceIsOpen);
  /// <summary>Identifies the <see cref="Message"/> property.</summary>
  public static readonly StyledProperty<string?> MessageProperty =
    AvaloniaProperty.Register<InfoBar, string?>(nameof(Message));
  /// <summary>Identifies the <see cref="HasAction"/> property.</summary>
  public static readonly DirectProperty<InfoBar, bool> HasActionProperty =
    AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasAction), o => o.HasAction);
  /// <summary>Identifies the <see cref="HasContent"/> property.</summary>
  public static readonly DirectProperty<InfoBar, bool> HasContentProperty =
    AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasContent), o => o.HasContent);
  /// <summary>Identifies the <see cref="HasMessage"/> property.</summary>
  public static readonly DirectProperty<InfoBar, bool> HasMessageProperty =
    AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasMessage), o => o.HasMessage);
  /// <summary>Identifies the <see cref="HasTitle"/> property.</summary>
  public static readonly DirectProperty<InfoBar, bool> HasTitleProperty =
    AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(HasTitle), o => o.HasTitle);
  /// <summary>Identifies the <see cref="IsWrapped"/> property.</summary>
  public static readonly DirectProperty<InfoBar, bool> IsWrappedProperty =
    AvaloniaProperty.RegisterDirect<InfoBar, bool>(nameof(IsWrapped), o => o.IsWrapped);
  /// <summary>Identifies the <see cref="HorizontalSpacing"/> property.</summary>
  public static readonly StyledProperty<double> HorizontalSpacingProperty =
    AvaloniaProperty.Register<InfoBar, double>(nameof(HorizontalSpacing), 10);
  /// <summary>Identifies the <see cref="Icon"/> property.</summary>
  public static readonly StyledProperty<object?> IconProperty =
    AvaloniaProperty.Register<InfoBar, object?>(nameof(Icon), coerce: CoerceIcon);
  /// <summary>Identifies the <see cref="IconTemplate"/> property.</summary>
  public static readonly StyledProperty<IDataTemplate?> IconTemplateProperty =
    AvaloniaProperty.Register<InfoBar, IDataTemplate?>(nameof(IconTemplate));
  /// <summary>
  /// Identifies the <see cref="IsIconVisible"/> property.
  /// </summary>
  public static readonly StyledProperty<bool?> IsIconVisibleProperty =
    AvaloniaProperty.Register<InfoBar, bool?>(nameof(IsIconVisible), coerce: CoerceIsIconVisible);
  /// <summary>Identifies the <see cref="Severity"/> property.</summary>
  public static readonly StyledProperty<InfoBarSeverity> SeverityProperty =
    AvaloniaProperty.Register<InfoBar, InfoBarSeverity>(nameof(Severity), InfoBarSeverity.Information);
  /// <summary>Identifies the <see cref="Title"/> property.</summary>
  public static readonly StyledProperty<string?> TitleProperty =
    AvaloniaProperty.Register<InfoBar, string?>(nameof(Title));
  /// <summary>Identifies the <see cref="VerticalSpacing"/> property.</summary>
  public static readonly StyledProperty<double> VerticalSpacingProperty =
    AvaloniaProperty.Register<InfoBar, double>(nameof(VerticalSpacing), 10);

  /// <summary>
  /// Only written in the shown code when a close is cancelled during IsOpen coercion.
  /// </summary>
  private InfoBarCloseReason closeReason;

  /// <summary>
  /// Class handlers keep each derived Has* flag and the icon state in step with the property it is
  /// computed from.
  /// </summary>
  static InfoBar()
  {
    ActionProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnHasActionChanged(e));
    // Any non-null content counts, an empty string included, unlike Title and Message.
    ContentProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.HasContent = e.NewValue != null);
    // An empty message string counts as no message, so HasMessage is false for both null and "".
    MessageProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.HasMessage = IsValidContent(e.NewValue));
    TitleProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.HasTitle = IsValidContent(e.NewValue));
    // IsIconVisible is coerced from Icon, so changing Icon must re-run that coercion.
    IconProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnIconChanged(e));
    IsOpenProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnIsOpenChanged(e));
    // Pseudo classes are refreshed through the workaround helper whenever IsWrapped flips.
    IsWrappedProperty.Changed.AddClassHandler<InfoBar>((x, _) => x.UpdatePseudoClassesWorkaround());
    SeverityProperty.Changed.AddClassHandler<InfoBar>((x, e) => x.OnSeverityChanged(e));
  }

  /// <summary>Gets a value indicating whether the InfoBar has an action button or not.</summary>
  public bool HasAction
  {
    get
    {
      // Computed from Action on every read rather than stored, so it cannot drift from Action.
      var hasAction = this.Action != null;
      return hasAction;
    }
  }

  /// <summary>
  /// Gets a value indicating whether the passed value is a valid title, message, or content.
  /// </summary>
  /// <param name="value">The value to check.</param>
  /// <param name="allowEmptyString">Whether an empty string is considered valid.</param>
  /// <returns><c>true</c> if the value is a valid title, message, or content; otherwise, <c>false</c>.</returns>
  private static bool IsValidContent(object? value, bool allowEmptyString = false)
  {
    // By default an empty string is rejected: "" gives false, and with allowEmptyString it gives
    // true. Non-string values only need to be non-null, so a boxed 0 is valid.
    if (value is string str && !allowEmptyString)
      return !String.IsNullOrEmpty(str);
    return value != null;
  }

  /// <summary>
  /// Handles when the icon property has changed.
  /// </summary>
  /// <param name="e">An <see cref="AvaloniaPropertyChangedEventArgs"/> that contains the event data.</param>
  private void OnIconChanged(AvaloniaPropertyChangedEventArgs e)
  {
    // Re-coerces IsIconVisible against the new Icon value.
    this.InvalidateIsIconVisibleProperty();
  }

  /// <summary>
  /// Called when the IsOpen property needs to be coerced.
  /// </summary>
  /// <param name="obj">The object on which to coerce the value.</param>
  /// <param name="value">The value to coerce.</param>
  /// <returns>The coerced value.</returns>
  private static bool OnCoerceIsOpen(AvaloniaObject obj, bool value)
  {
    // Only a request to close raises OnClosing. A request to open passes through unchanged.
    if (!value)
    {
      if (obj is InfoBar ibar)
      {
        // OnClosing runs inside coercion, before IsOpen takes the new value, so a handler can
        // still veto the close.
        ibar.OnClosing(out var cancel);
        if (cancel)
        {
          // After a cancelled close the stored reason is Programmatic, whatever reason the
          // cancelled attempt had.
          ibar.closeReason = InfoBarCloseReason.Programmatic;
          // Returning true keeps the bar open instead of applying the requested false.
          return true;
        }
      }
    }
    return value;
  }

  /// <summary>
  /// Coerces the value of the Icon property.
  /// </summary>
  /// <param name="obj">The object on which to coerce the value.</param>
  /// <param name="value">The value to coerce.</param>
  /// <returns>The coerced value.</returns>
  private static object? CoerceIcon(AvaloniaObject obj, object? value)
  {
    // A null icon is replaced by the default image for the current Severity. An icon set
    // explicitly is kept as given.
    if (obj is InfoBar infoBar && value == null)
    {
      var imageProvider = ImageProvider.Default;
      // An unknown severity yields null, so no default icon is shown.
      return infoBar.Severity switch
      {
        InfoBarSeverity.Information => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarInformation"),
        InfoBarSeverity.Success => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarSuccess"),
        InfoBarSeverity.Warning => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarWarning"),
        InfoBarSeverity.Error => imageProvider.GetImageSource("QuaneniaSharedImageSourceInfoBarError"),
        _ => null,
      };
    }

    return value;
  }

  /// <summary>
  /// Coerces the value of the IsIconVisible property.
  /// </summary>
  /// <param name="obj">The object on which to coerce the value.</param>
  /// <param name="value">The value to coerce.</param>
  /// <returns>The coerced value.</returns>
  private static bool? CoerceIsIconVisible(AvaloniaObject obj, bool? value)
  {
    // Null means automatic: the icon is visible only when the coerced Icon is non-null and not an
    // empty string. An explicit true or false is kept.
    if (obj is InfoBar infoBar && value == null)
      return IsValidContent(infoBar.Icon);

    return value;
  }
}
