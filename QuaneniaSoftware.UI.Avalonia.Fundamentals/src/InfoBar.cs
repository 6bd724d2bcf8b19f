using System;
using System.ComponentModel;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Styling;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

public partial class InfoBar
{
  private bool hasContent;
  private bool hasMessage;
  private bool hasTitle;
  private bool isWrapped;
  private Button? closeButton;

  /// <summary>Initializes a new instance of the <see cref="InfoBar"/> class with the icon of its severity.</summary>
  public InfoBar()
  {
    CoerceValue(IconProperty);
  }

  /// <summary>Occurs when the info bar is about to close; setting Cancel keeps it open.</summary>
  public event EventHandler<CancelEventArgs>? Closing;

  /// <summary>Occurs when the info bar has closed.</summary>
  public event EventHandler? Closed;

  /// <summary>Gets or sets the action content, typically a button.</summary>
  public object? Action { get => GetValue(ActionProperty); set => SetValue(ActionProperty, value); }

  /// <summary>Gets or sets the template of the action content.</summary>
  public IDataTemplate? ActionTemplate { get => GetValue(ActionTemplateProperty); set => SetValue(ActionTemplateProperty, value); }

  /// <summary>Gets or sets a value indicating whether the close button is shown.</summary>
  public bool CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }

  /// <summary>Gets or sets the command run by the close button.</summary>
  public ICommand? CloseButtonCommand { get => GetValue(CloseButtonCommandProperty); set => SetValue(CloseButtonCommandProperty, value); }

  /// <summary>Gets or sets the parameter of <see cref="CloseButtonCommand"/>.</summary>
  public object? CloseButtonCommandParameter { get => GetValue(CloseButtonCommandParameterProperty); set => SetValue(CloseButtonCommandParameterProperty, value); }

  /// <summary>Gets or sets the theme of the close button.</summary>
  public ControlTheme? CloseButtonTheme { get => GetValue(CloseButtonThemeProperty); set => SetValue(CloseButtonThemeProperty, value); }

  /// <summary>Gets a value indicating whether the content is not null.</summary>
  public bool HasContent { get => hasContent; private set => SetAndRaise(HasContentProperty, ref hasContent, value); }

  /// <summary>Gets a value indicating whether there is a message.</summary>
  public bool HasMessage { get => hasMessage; private set => SetAndRaise(HasMessageProperty, ref hasMessage, value); }

  /// <summary>Gets a value indicating whether there is a title.</summary>
  public bool HasTitle { get => hasTitle; private set => SetAndRaise(HasTitleProperty, ref hasTitle, value); }

  /// <summary>Gets or sets the horizontal spacing between the parts.</summary>
  public double HorizontalSpacing { get => GetValue(HorizontalSpacingProperty); set => SetValue(HorizontalSpacingProperty, value); }

  /// <summary>Gets or sets the icon; null shows the icon of the severity.</summary>
  public object? Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }

  /// <summary>Gets or sets the template of the icon.</summary>
  public IDataTemplate? IconTemplate { get => GetValue(IconTemplateProperty); set => SetValue(IconTemplateProperty, value); }

  /// <summary>Gets or sets a value indicating whether animations are enabled.</summary>
  public bool IsAnimationEnabled { get => GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }

  /// <summary>Gets or sets a value indicating whether the icon is visible; null decides from the icon.</summary>
  public bool? IsIconVisible { get => GetValue(IsIconVisibleProperty); set => SetValue(IsIconVisibleProperty, value); }

  /// <summary>Gets or sets a value indicating whether the info bar is open.</summary>
  public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

  /// <summary>Gets a value indicating whether the parts are wrapped onto several lines.</summary>
  public bool IsWrapped { get => isWrapped; internal set => SetAndRaise(IsWrappedProperty, ref isWrapped, value); }

  /// <summary>Gets or sets the message.</summary>
  public string? Message { get => GetValue(MessageProperty); set => SetValue(MessageProperty, value); }

  /// <summary>Gets or sets the severity.</summary>
  public InfoBarSeverity Severity { get => GetValue(SeverityProperty); set => SetValue(SeverityProperty, value); }

  /// <summary>Gets or sets the title.</summary>
  public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

  /// <summary>Gets or sets the vertical spacing between the parts.</summary>
  public double VerticalSpacing { get => GetValue(VerticalSpacingProperty); set => SetValue(VerticalSpacingProperty, value); }

  /// <summary>Re-coerces <see cref="IsIconVisible"/>.</summary>
  private void InvalidateIsIconVisibleProperty() => CoerceValue(IsIconVisibleProperty);

  /// <inheritdoc/>
  protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
  {
    base.OnApplyTemplate(e);
    if (closeButton != null)
      closeButton.Click -= OnCloseButtonClick;
    closeButton = e.NameScope.Find<Button>("PART_CloseButton");
    if (closeButton != null)
      closeButton.Click += OnCloseButtonClick;
    UpdatePseudoClassesWorkaround();
  }

  /// <summary>Raises <see cref="Closing"/>.</summary>
  private void OnClosing(out bool cancel)
  {
    var args = new CancelEventArgs();
    Closing?.Invoke(this, args);
    cancel = args.Cancel;
  }

  /// <summary>Closes the info bar when the close button is clicked.</summary>
  private void OnCloseButtonClick(object? sender, RoutedEventArgs e)
  {
    closeReason = InfoBarCloseReason.CloseButton;
    IsOpen = false;
  }

  /// <summary>Raises the change of <see cref="HasAction"/>.</summary>
  private void OnHasActionChanged(AvaloniaPropertyChangedEventArgs e)
    => RaisePropertyChanged(HasActionProperty, e.OldValue != null, e.NewValue != null);

  /// <summary>Raises <see cref="Closed"/> when the info bar closes.</summary>
  private void OnIsOpenChanged(AvaloniaPropertyChangedEventArgs e)
  {
    if (!IsOpen)
      Closed?.Invoke(this, EventArgs.Empty);
  }

  /// <summary>Updates the icon and pseudo-classes of the new severity.</summary>
  private void OnSeverityChanged(AvaloniaPropertyChangedEventArgs e)
  {
    CoerceValue(IconProperty);
    UpdatePseudoClassesWorkaround();
  }

  /// <summary>Updates the pseudo-classes of the severity and the wrapping.</summary>
  private void UpdatePseudoClassesWorkaround()
  {
    PseudoClasses.SetWorkaround(":wrapped", IsWrapped);
    PseudoClasses.SetWorkaround(":information", Severity == InfoBarSeverity.Information);
    PseudoClasses.SetWorkaround(":success", Severity == InfoBarSeverity.Success);
    PseudoClasses.SetWorkaround(":warning", Severity == InfoBarSeverity.Warning);
    PseudoClasses.SetWorkaround(":error", Severity == InfoBarSeverity.Error);
  }
}
