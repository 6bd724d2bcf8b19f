namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System.Text;
using QuaneniaSoftware.Logging;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.LogicalTree;
using global::Avalonia.Media;
using global::Avalonia.Threading;
using Automation.Peers;
using Input;
using Media;
using Primitives;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

/// <summary>
/// Displays a message box.
/// </summary>
[PseudoClasses(":expanded")]
[PseudoClasses(":checked")]
[PseudoClasses(":error", ":information", ":question", ":warning")]
[TemplatePart("PART_ButtonItemsControl", typeof(UserPromptButtonItemsControl))]
public partial class UserPromptControl : HeaderedContentControl {
		
	// Statics
	private static readonly Logger? logger;

	// Fields
	private bool didFocus;
	private ICommand? setResultCommand;
	private UserPromptButtonItemsControl? buttonItemsControl;
	private bool canExpand;
	private bool hasAlignedHeader;
	private bool hasCheckBoxContent;
	private bool hasExpandedInformationContent;
	private bool hasFooter;
	private bool hasHeader;

	/// <summary>
	/// Identifies the <see cref="ButtonClipboardText"/> attached property.
	/// </summary>
	public static readonly global::Avalonia.AttachedProperty<string?> ButtonClipboardTextProperty;
	
	/// <summary>
	/// Identifies the <see cref="ButtonItemsClipboardText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> ButtonItemsClipboardTextProperty;
	
	/// <summary>
	/// Identifies the <see cref="ButtonItemsHorizontalAlignment"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Layout.HorizontalAlignment> ButtonItemsHorizontalAlignmentProperty;
	
	/// <summary>
	/// Identifies the <see cref="ButtonItems"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<IEnumerable?> ButtonItemsProperty;
	
	/// <summary>
	/// Identifies the <see cref="ButtonResult"/> attached property.
	/// </summary>
	public static readonly global::Avalonia.AttachedProperty<MessageBoxResult> ButtonResultProperty;

	/// <summary>
	/// Identifies the <see cref="ButtonTheme"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Styling.ControlTheme?> ButtonThemeProperty;

	/// <summary>
	/// Identifies the <see cref="CanExpand"/> read-only property.
	/// </summary>
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> CanExpandProperty;

	/// <summary>
	/// Identifies the <see cref="CheckBoxContentClipboardText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> CheckBoxContentClipboardTextProperty;

	/// <summary>
	/// Identifies the <see cref="CheckBoxContent"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> CheckBoxContentProperty;

	/// <summary>
	/// Identifies the <see cref="CheckBoxContentTemplate"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<IDataTemplate?> CheckBoxContentTemplateProperty;

	/// <summary>
	/// Identifies the <see cref="CloseResult"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<MessageBoxResult?> CloseResultProperty;

	/// <summary>
	/// Identifies the <see cref="ContentClipboardText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> ContentClipboardTextProperty;
	
	/// <summary>
	/// Identifies the <see cref="ContentMaxHeight"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<double> ContentMaxHeightProperty;
	
	/// <summary>
	/// Identifies the <see cref="ContentMaxWidth"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<double> ContentMaxWidthProperty;

	/// <summary>
	/// Identifies the <see cref="DefaultButtonClasses"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> DefaultButtonClassesProperty;
	
	/// <summary>
	/// Identifies the <see cref="DefaultResult"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<MessageBoxResult> DefaultResultProperty;

	/// <summary>
	/// Identifies the <see cref="Elevation"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<int> ElevationProperty;

	/// <summary>
	/// Identifies the <see cref="ExpandedInformationCollapsedHeaderText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> ExpandedInformationCollapsedHeaderTextProperty;

	/// <summary>
	/// Identifies the <see cref="ExpandedInformationContentClipboardText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> ExpandedInformationContentClipboardTextProperty;

	/// <summary>
	/// Identifies the <see cref="ExpandedInformationContent"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> ExpandedInformationContentProperty;

	/// <summary>
	/// Identifies the <see cref="ExpandedInformationContentTemplate"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<IDataTemplate?> ExpandedInformationContentTemplateProperty;

	/// <summary>
	/// Identifies the <see cref="ExpandedInformationExpandedHeaderText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> ExpandedInformationExpandedHeaderTextProperty;

	/// <summary>
	/// Identifies the <see cref="FooterClipboardText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> FooterClipboardTextProperty;

	/// <summary>
	/// Identifies the <see cref="FooterIcon"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> FooterIconProperty;

	/// <summary>
	/// Identifies the <see cref="FooterIconTemplate"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<IDataTemplate?> FooterIconTemplateProperty;

	/// <summary>
	/// Identifies the <see cref="FooterImageSource"/> property.
	/// </summary>
	[Obsolete("Use 'FooterIconProperty' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, IImage?> FooterImageSourceProperty;

	/// <summary>
	/// Identifies the <see cref="Footer"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> FooterProperty;

	/// <summary>
	/// Identifies the <see cref="FooterTemplate"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<IDataTemplate?> FooterTemplateProperty;

	/// <summary>
	/// Identifies the <see cref="HasAlignedHeader"/> read-only property.
	/// </summary>
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasAlignedHeaderProperty;

	/// <summary>
	/// Identifies the <see cref="HasCheckBoxContent"/> read-only property.
	/// </summary>
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasCheckBoxContentProperty;

	/// <summary>
	/// Identifies the <see cref="HasExpandedInformationContent"/> read-only property.
	/// </summary>
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasExpandedInformationContentProperty;

	/// <summary>
	/// Identifies the <see cref="HasFooterImage"/> read-only property.
	/// </summary>
	[Obsolete("Use 'IsFooterIconVisibleProperty' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasFooterImageProperty;

	/// <summary>
	/// Identifies the <see cref="HasFooter"/> read-only property.
	/// </summary>
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasFooterProperty;

	/// <summary>
	/// Identifies the <see cref="HasHeader"/> read-only property.
	/// </summary>
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasHeaderProperty;

	/// <summary>
	/// Identifies the <see cref="HasStatusImage"/> read-only property.
	/// </summary>
	[Obsolete("Use 'IsStatusIconVisibleProperty' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, bool> HasStatusImageProperty;

	/// <summary>
	/// Identifies the <see cref="HeaderBackground"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush?> HeaderBackgroundProperty;

	/// <summary>
	/// Identifies the <see cref="HeaderBorderBrush"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush?> HeaderBorderBrushProperty;

	/// <summary>
	/// Identifies the <see cref="HeaderBorderThickness"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Thickness> HeaderBorderThicknessProperty;

	/// <summary>
	/// Identifies the <see cref="HeaderClipboardText"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<string?> HeaderClipboardTextProperty;

	/// <summary>
	/// Identifies the <see cref="HeaderFontSize"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<double> HeaderFontSizeProperty;

	/// <summary>
	/// Identifies the <see cref="HeaderForeground"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush?> HeaderForegroundProperty;

	/// <summary>
	/// Identifies the <see cref="HelpCommandParameter"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> HelpCommandParameterProperty;

	/// <summary>
	/// Identifies the <see cref="HelpCommand"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<ICommand?> HelpCommandProperty;

	/// <summary>
	/// Identifies the <see cref="HorizontalScrollBarVisibility"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<ScrollBarVisibility> HorizontalScrollBarVisibilityProperty;

	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<bool> IsAnimationEnabledProperty;

	/// <summary>
	/// Identifies the <see cref="IsChecked"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<bool> IsCheckedProperty;

	/// <summary>
	/// Identifies the <see cref="IsExpanded"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<bool> IsExpandedProperty;

	/// <summary>
	/// Identifies the <see cref="IsFooterIconVisible"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<bool?> IsFooterIconVisibleProperty;
	
	/// <summary>
	/// Identifies the <see cref="IsShadowEnabled"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<bool> IsShadowEnabledProperty;

	/// <summary>
	/// Identifies the <see cref="IsStatusIconVisible"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<bool?> IsStatusIconVisibleProperty;

	/// <summary>
	/// Identifies the <see cref="Result"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> ResultProperty;

	/// <summary>
	/// Identifies the <see cref="ShadowColor"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<Color> ShadowColorProperty;

	/// <summary>
	/// Identifies the <see cref="ShadowOpacity"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<double> ShadowOpacityProperty;

	/// <summary>
	/// Identifies the <see cref="StandardButtons"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<MessageBoxButtons> StandardButtonsProperty;

	/// <summary>
	/// Identifies the <see cref="StandardStatusIcon"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<MessageBoxImage> StandardStatusIconProperty;
		
	/// <summary>
	/// Identifies the <see cref="StandardStatusImage"/> property.
	/// </summary>
	[Obsolete("Use 'StandardStatusIconProperty' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, MessageBoxImage> StandardStatusImageProperty;

	/// <summary>
	/// Identifies the <see cref="StatusIcon"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<object?> StatusIconProperty;

	/// <summary>
	/// Identifies the <see cref="StatusIconTemplate"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<IDataTemplate?> StatusIconTemplateProperty;

	/// <summary>
	/// Identifies the <see cref="StatusImageSource"/> property.
	/// </summary>
	[Obsolete("Use 'StatusIconProperty' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public static readonly global::Avalonia.DirectProperty<UserPromptControl, IImage?> StatusImageSourceProperty;

	/// <summary>
	/// Identifies the <see cref="TrayBackground"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush?> TrayBackgroundProperty;

	/// <summary>
	/// Identifies the <see cref="TrayForeground"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush?> TrayForegroundProperty;

	/// <summary>
	/// Identifies the <see cref="VerticalScrollBarVisibility"/> property.
	/// </summary>
	public static readonly global::Avalonia.StyledProperty<ScrollBarVisibility> VerticalScrollBarVisibilityProperty;

	/// <summary>
	/// Registers the class handlers of the <see cref="UserPromptControl"/> class.
	/// </summary>
	static void StaticInitialize() {

		// Add class handlers
		UserPromptControl.CanExpandProperty.Changed.AddClassHandler<UserPromptControl>(ChangedHandlerAdjustAdorners);
		// Either expanded-information header text feeds CanExpand, so a change to either
		// recomputes it.
		UserPromptControl.ExpandedInformationCollapsedHeaderTextProperty.Changed.AddClassHandler<UserPromptControl>(OnCanExpandPropertyChanged);
		UserPromptControl.ExpandedInformationContentProperty.Changed.AddClassHandler<UserPromptControl>(OnExpandedInformationContentPropertyChanged);
		UserPromptControl.ExpandedInformationExpandedHeaderTextProperty.Changed.AddClassHandler<UserPromptControl>(OnCanExpandPropertyChanged);
		UserPromptControl.FooterIconProperty.Changed.AddClassHandler<UserPromptControl>(OnFooterIconPropertyChanged);
		UserPromptControl.FooterProperty.Changed.AddClassHandler<UserPromptControl>(OnFooterPropertyChanged);
		UserPromptControl.HasCheckBoxContentProperty.Changed.AddClassHandler<UserPromptControl>(ChangedHandlerAdjustAdorners);
		// The header brushes decide HasAlignedHeader, so a change to any of them recomputes it.
		UserPromptControl.HeaderBackgroundProperty.Changed.AddClassHandler<UserPromptControl>(OnHeaderPaddingChanged);
		UserPromptControl.HeaderBorderBrushProperty.Changed.AddClassHandler<UserPromptControl>(OnHeaderPaddingChanged);
		UserPromptControl.HeaderForegroundProperty.Changed.AddClassHandler<UserPromptControl>(OnHeaderPaddingChanged);
		UserPromptControl.HeaderProperty.Changed.AddClassHandler<UserPromptControl>(OnHeaderPropertyChanged);
		UserPromptControl.HelpCommandParameterProperty.Changed.AddClassHandler<UserPromptControl>(OnHelpCommandPropertiesChanged);
		UserPromptControl.HelpCommandProperty.Changed.AddClassHandler<UserPromptControl>(OnHelpCommandPropertiesChanged);
		// StandardButtons only matters while ButtonItems is unset. Its handler regenerates the
		// buttons and the close result.
		UserPromptControl.StandardButtonsProperty.Changed.AddClassHandler<UserPromptControl>(OnStandardButtonsPropertyChanged);
		UserPromptControl.StandardStatusIconProperty.Changed.AddClassHandler<UserPromptControl>(OnStandardStatusIconPropertyChanged);
		UserPromptControl.StatusIconProperty.Changed.AddClassHandler<UserPromptControl>(OnStatusIconPropertyChanged);
		// Default button classes are baked into the generated buttons when they are built, so a
		// change regenerates ButtonItems.
		UserPromptControl.DefaultButtonClassesProperty.Changed.AddClassHandler<UserPromptControl>(OnDefaultResultPropertyChanged);
		UserPromptControl.DefaultResultProperty.Changed.AddClassHandler<UserPromptControl>(OnDefaultResultPropertyChanged);
		// CloseResult is derived from the buttons' results, so a new button list re-derives it.
		UserPromptControl.ButtonItemsProperty.Changed.AddClassHandler<UserPromptControl>(OnButtonItemsPropertyChanged);
		UserPromptControl.CheckBoxContentProperty.Changed.AddClassHandler<UserPromptControl>(OnCheckBoxContentPropertyChanged);
		// IsChecked and IsExpanded are mirrored as the :checked and :expanded pseudo-classes so
		// that styles can react to them.
		UserPromptControl.IsCheckedProperty.Changed.AddClassHandler<UserPromptControl>((obj, e) => PseudoClassesExtensionsWorkaround.SetWorkaround(obj.PseudoClasses, ":checked", e.GetNewValue<bool>()));
		UserPromptControl.IsExpandedProperty.Changed.AddClassHandler<UserPromptControl>((obj, e) => PseudoClassesExtensionsWorkaround.SetWorkaround(obj.PseudoClasses, ":expanded", e.GetNewValue<bool>()));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptControl"/> class.
	/// </summary>
	public UserPromptControl() {
		QuaneniaSoftware.Properties.Fundamentals.AssemblyInfo.Instance.ValidateLicense(this);

		// Watch for this control to receive focus, so we can proactively detect and focus the default button
		this.GotFocus += this.UserPromptControl_GotFocus;
		// Coerce once at construction so derived values exist before any template is applied:
		// clipboard texts, generated buttons, close result and status icon.
		this.CoerceValueLocal();
	}

	/// <summary>
	/// Coerces the values of the properties whose values are calculated.
	/// </summary>
	private void CoerceValueLocal() {
		// Each of these coercions only computes a value while the local value is null, so
		// explicitly set values pass through unchanged.
		this.CoerceValue(ButtonItemsClipboardTextProperty);
		this.CoerceValue(ButtonItemsProperty);
		// CloseResult reads ButtonItems, so it is coerced after the button list.
		this.CoerceValue(CloseResultProperty);
		this.CoerceValue(ContentClipboardTextProperty);
		this.CoerceValue(ExpandedInformationContentClipboardTextProperty);
		this.CoerceValue(ExpandedInformationContentProperty);
		this.CoerceValue(FooterClipboardTextProperty);
		this.CoerceValue(FooterProperty);
		this.CoerceValue(HeaderClipboardTextProperty);
		this.CoerceValue(HeaderProperty);
		this.CoerceValue(CheckBoxContentClipboardTextProperty);
		this.CoerceValue(CheckBoxContentProperty);
		this.CoerceValue(IsFooterIconVisibleProperty);
		this.CoerceValue(IsStatusIconVisibleProperty);
		this.CoerceValue(StatusIconProperty);
	}

	/// <summary>
	/// Copies the visible prompt to the clipboard.
	/// </summary>
	/// <param name="title">The title of the prompt.</param>
	internal void CopyToClipboard(string title) {
		// Each section is preceded by a line of 27 dashes. The title, content and buttons sections
		// are always written; the header, checkbox, footer and details sections appear only when
		// present.
		var separator = new string('-', 27);
		var clipboardText = new StringBuilder()
			.AppendLine(separator)
			.AppendLine(title);
		if (this.HasHeader)
			clipboardText.AppendLine(separator).AppendLine(this.HeaderClipboardText);
		// Content and buttons are written even when their clipboard text is null. AppendLine then
		// writes an empty line.
		clipboardText
			.AppendLine(separator).AppendLine(this.ContentClipboardText)
			.AppendLine(separator).AppendLine(this.ButtonItemsClipboardText);
		if (this.HasCheckBoxContent)
			clipboardText.AppendLine(separator).Append($"[{(this.IsChecked ? "X" : " ")}]  ").AppendLine(this.CheckBoxContentClipboardText);
		if (this.HasFooter)
			clipboardText.AppendLine(separator).AppendLine(this.FooterClipboardText);
		if (this.HasExpandedInformationContent)
			clipboardText.AppendLine(separator).AppendLine(this.ExpandedInformationContentClipboardText);

		try {
			// With no TopLevel the control is not in a window tree, and the copy is dropped
			// without logging.
			var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
			if (clipboard == null)
				return;

			// The task is discarded, so the catch below only sees exceptions thrown before
			// SetTextAsync returns.
			_ = clipboard.SetTextAsync(clipboardText.ToString());
		}
		catch (Exception ex) {
			logger?.LogError(ex, "Error copying text to the clipboard.");
		}
	}

	/// <summary>
	/// Detects the <see cref="Button.IsDefault"/> button (or one that matches <see cref="DefaultResult"/>), and forces focus to it.
	/// </summary>
	internal void DetectAndFocusDefaultButton() {
		// -1 means no default button was found.
		var selectedButtonIndex = -1;
		var buttons = this.ButtonItems?.OfType<Button>();
		if (buttons != null) {
			// A button marked IsDefault wins. DefaultResult is only consulted when it is not the
			// enum's default value.
			var defaultButton = buttons.FirstOrDefault(x => x.IsDefault) ??
				(this.DefaultResult != default ? buttons.FirstOrDefault(x => GetButtonResult(x) == this.DefaultResult) : null);
			if (defaultButton != null && this.ButtonItems != null)
				selectedButtonIndex = this.ButtonItems.OfType<object>().ToList().IndexOf(defaultButton);
		}

		// Queued on the UI dispatcher rather than run inline, so focusing happens after the
		// current handler returns.
		_ = Dispatcher.UIThread.InvokeAsync(() => focusSelectedItem());

		// A found index is forced, so only that item is tried. With -1 the unforced search starts
		// at the first item and moves on to any focusable one.
		void focusSelectedItem() => this.FocusButtonItem(selectedButtonIndex, selectedButtonIndex != -1);
	}

	/// <summary>
	/// Focuses a button item.
	/// </summary>
	/// <param name="itemIndex">
	///   The suggested item index to focus.  If the item cannot accept focus, subsequent items will be
	///   checked, followed by previous items.  If unspecified, the search starts with the first item.
	/// </param>
	/// <param name="ignoreFocusable">True to select the item even if it's not focusable.</param>
	private void FocusButtonItem(int itemIndex = 0, bool ignoreFocusable = false) {
		using (logger?.BeginScope()) {
			// With no template part or no items there is nothing to focus.
			var numberOfItems = this.buttonItemsControl?.Items?.Count ?? 0;
			var success = false;
			if (numberOfItems > 0) {
				// Only the unforced search clamps the index: with 3 items, 7 becomes 2 and -1
				// becomes 0. A forced index is used as given and rejected below when out of range.
				var focusIndex = ignoreFocusable ? itemIndex : Math.Min(Math.Max(0, itemIndex), numberOfItems - 1);
				if (focusIndex < 0 || focusIndex >= numberOfItems)
					return;

				// Search forward
				for (var index = focusIndex; index < numberOfItems; index++) {
					success = this.FocusButtonItemAt(index);
					// A forced attempt tries its one index and stops whether or not it succeeded.
					if (success || ignoreFocusable)
						break;
				}

				// Search backward
				if (!(success || ignoreFocusable))
					for (var index = 0; index < focusIndex; index++) {
						success = this.FocusButtonItemAt(index);
						if (success)
							break;
					}
			}
		}
	}

	/// <summary>
	/// Attempts to focus the button item at the specified index.
	/// </summary>
	/// <param name="index">The index of the item to focus.</param>
	/// <returns><c>true</c> if the item was focused; otherwise, <c>false</c>.</returns>
	private bool FocusButtonItemAt(int index) {
		var success = false;
		// ContainerFromIndex is null while the item's container is not realized, which counts as a
		// failure.
		if (this.buttonItemsControl?.ContainerFromIndex(index) is InputElement element && element.Focusable) {
			element.Focus();
			// Focus can be refused, so success is read back from IsFocused rather than assumed.
			success = element.IsFocused;
		}
		return success;
	}

	/// <summary>
	/// Returns the <see cref="ButtonClipboardText"/> value as displayed in clipboard text.
	/// </summary>
	/// <param name="obj">The object for which to get the value.</param>
	/// <returns>The cleaned text value.</returns>
	public static string? GetButtonClipboardText(AvaloniaObject obj) {
		if (obj == null)
			throw new ArgumentNullException(nameof(obj));
		// Null means no override. ToClipboardText then falls back to the button's content and
		// result text.
		return obj.GetValue(ButtonClipboardTextProperty);
	}

	/// <summary>
	/// Sets the text to display in clipboard text for a button.
	/// </summary>
	/// <param name="obj">The object on which to set the value.</param>
	/// <param name="value">The cleaned text value.</param>
	public static void SetButtonClipboardText(AvaloniaObject obj, string? value) {
		if (obj == null)
			throw new ArgumentNullException(nameof(obj));
		obj.SetValue(ButtonClipboardTextProperty, value);
	}

	/// <summary>
	/// Returns the <see cref="MessageBoxResult"/> value for the specified object.
	/// </summary>
	/// <param name="obj">The object for which to get the value.</param>
	/// <returns>The result value.</returns>
	public static MessageBoxResult GetButtonResult(AvaloniaObject obj) {
		if (obj == null)
			throw new ArgumentNullException(nameof(obj));
		return obj.GetValue(ButtonResultProperty);
	}

	/// <summary>
	/// Returns a "clean" <see cref="string"/> without mnemonics.
	/// </summary>
	/// <param name="text">The <see cref="string"/> to clean.</param>
	/// <returns>The cleaned <see cref="string"/>.</returns>
	internal static string? StripMnemonics(string? text) {
		// Underscores mark mnemonics and a doubled underscore is a literal one, so "_Save__As"
		// becomes "Save_As". The placeholder keeps "__" from being removed along with the single
		// underscores.
		return text?.Replace("__", "<<ESCAPED>>").Replace("_", string.Empty).Replace("<<ESCAPED>>", "_");
	}
	
	/// <summary>
	/// Sets the <see cref="MessageBoxResult"/> value for the specified object.
	/// </summary>
	/// <param name="obj">The object for which to set the value.</param>
	/// <param name="value">The <see cref="MessageBoxResult"/> value.</param>
	public static void SetButtonResult(AvaloniaObject obj, MessageBoxResult value) {
		if (obj == null)
			throw new ArgumentNullException(nameof(obj));
		obj.SetValue(ButtonResultProperty, value);
	}

	/// <summary>
	/// Creates the <see cref="AutomationPeer"/> for this control.
	/// </summary>
	/// <returns>The <see cref="AutomationPeer"/> for this control.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new UserPromptControlAutomationPeer(this);
	}

	/// <summary>
	/// Gets a value indicating whether the control has a header.
	/// </summary>
	internal bool HasHeader {
		get => this.hasHeader;
		private set => this.SetAndRaise(HasHeaderProperty, ref this.hasHeader, value);
	}

	/// <summary>
	/// Coerces the <see cref="IsFooterIconVisible"/> property value.
	/// </summary>
	private static bool? CoerceIsFooterIconVisible(AvaloniaObject d, bool? baseValue) {
		// Only a null base value is replaced. An explicit true or false from the caller wins over
		// the computed visibility.
		if (d is UserPromptControl c && baseValue == null)
			return calculateIsFooterIconVisible(c.FooterIcon);

		return baseValue;
	}

	/// <summary>
	/// Coerces the <see cref="IsStatusIconVisible"/> property value.
	/// </summary>
	private static bool? CoerceIsStatusIconVisible(AvaloniaObject d, bool? baseValue) {
		if (d is UserPromptControl c && baseValue == null)
			return calculateIsFooterIconVisible(c.StatusIcon);

		return baseValue;
	}

	/// <summary>
	/// Calculates a value indicating whether an object is considered "visible".
	/// </summary>
	/// <param name="obj">The object to consider.</param>
	/// <param name="considerEmptyStringsVisible">If the object is a <see cref="string"/>, consider empty strings as visible when <c>true</c>.</param>
	private static bool calculateIsFooterIconVisible(object? obj, bool considerEmptyStringsVisible = false) {
		// By default a string is visible only when non-empty, and any other non-null object is
		// visible. So "" is hidden while a boxed 0 is shown.
		if (obj is string s && !considerEmptyStringsVisible)
			return !string.IsNullOrEmpty(s);
		else
			return obj != null;
	}
	
	/// <summary>
	/// Called when <see cref="CanExpand"/> or <see cref="HasCheckBoxContent"/> is changed.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void ChangedHandlerAdjustAdorners(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
	}

	/// <summary>
	/// Called when <see cref="ButtonItems"/> is changed.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnButtonItemsPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		control.CoerceValue(CloseResultProperty);
	}

	/// <summary>
	/// Called when <see cref="CheckBoxContentProperty" /> is changed.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnCheckBoxContentPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c)
			c.HasCheckBoxContent = e.NewValue != null;

		OnLogicalChildPropertyChanged(control, e);
	}

	/// <summary>
	/// Called when <see cref="FooterIconProperty" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnFooterIconPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c) {
			// Visibility is derived from the icon only when it is not set explicitly, so it must
			// be re-coerced.
			c.CoerceValue(IsFooterIconVisibleProperty);
		}
	}

	/// <summary>
	/// Called when <see cref="FooterProperty" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnFooterPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c)
			c.HasFooter = e.NewValue != null;

		OnLogicalChildPropertyChanged(control, e);
	}

	/// <summary>
	/// Called when <see cref="HeaderProperty" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnHeaderPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c) {
			// HasHeader must be updated before the call below, which reads it to decide
			// HasAlignedHeader. An empty-string header counts as no header.
			c.HasHeader = calculateIsFooterIconVisible(e.NewValue);
		}
		OnHeaderPaddingChanged(control, e);
	}

	/// <summary>
	/// Called when <see cref="HeaderBackgroundProperty" />, <see cref="HeaderBorderBrushProperty" />, or <see cref="HeaderForegroundProperty" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnHeaderPaddingChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c) {
			// The current value is passed as the base, so while there is no header the previous
			// value is kept.
			c.HasAlignedHeader = CoerceHasAlignedHeader(control, c.HasAlignedHeader);
		}
	}

	/// <summary>
	/// Called when <see cref="HelpCommand" /> or <see cref="HelpCommandParameter" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnHelpCommandPropertiesChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		// The help command and its parameter are copied onto the generated Help button. Either
		// change therefore rebuilds every generated button as a new instance.
		control.CoerceValue(ButtonItemsProperty);
	}

	/// <summary>
	/// Called when <see cref="DefaultResult" />, or <see cref="DefaultButtonClasses" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnDefaultResultPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		control.CoerceValue(ButtonItemsProperty);
	}

	/// <summary>
	/// Called when <see cref="ExpandedInformationCollapsedHeaderTextProperty" />, <see cref="ExpandedInformationContentProperty" /> or <see cref="ExpandedInformationExpandedHeaderTextProperty" /> is changed.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnCanExpandPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c)
			c.CanExpand = c.HasExpandedInformationContent || c.ExpandedInformationCollapsedHeaderText != null || c.ExpandedInformationExpandedHeaderText != null;
	}

	/// <summary>
	/// Called when <see cref="ExpandedInformationContent" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnExpandedInformationContentPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c)
			c.HasExpandedInformationContent = e.NewValue != null;

		OnCanExpandPropertyChanged(control, e);
		OnLogicalChildPropertyChanged(control, e);
	}

	/// <summary>
	/// Moves the old and new values of a content property out of and into the logical children.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnLogicalChildPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c) {
			// Only ILogical values join the logical tree. Strings and other data objects are never
			// added.
			if (e.OldValue is ILogical oldChild)
				c.LogicalChildren.Remove(oldChild);
			if (e.NewValue is ILogical newChild)
				c.LogicalChildren.Add(newChild);
		}
	}

	/// <summary>
	/// Called when <see cref="StandardStatusIconProperty" /> is invoked.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnStandardStatusIconPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c) {
			// Each pseudo-class is set or cleared, so at most one of the four is active. None and
			// any other value clear all four.
			PseudoClassesExtensionsWorkaround.SetWorkaround(c.PseudoClasses, ":error", c.StandardStatusIcon == MessageBoxImage.Error);
			PseudoClassesExtensionsWorkaround.SetWorkaround(c.PseudoClasses, ":information", c.StandardStatusIcon == MessageBoxImage.Information);
			PseudoClassesExtensionsWorkaround.SetWorkaround(c.PseudoClasses, ":question", c.StandardStatusIcon == MessageBoxImage.Question);
			PseudoClassesExtensionsWorkaround.SetWorkaround(c.PseudoClasses, ":warning", c.StandardStatusIcon == MessageBoxImage.Warning);
		}
		// Re-coerce StatusIcon so that an unset icon picks up the image for the new standard icon.
		// When the icon changes, its own handler then refreshes IsStatusIconVisible.
		control.CoerceValue(StatusIconProperty);
	}

	/// <summary>
	/// Called when <see cref="StatusIconProperty" /> is changed.
	/// </summary>
	/// <param name="control">The control instance on which the property was changed.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> instance containing event data.</param>
	private static void OnStatusIconPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		if (control is UserPromptControl c) {
			c.CoerceValue(IsStatusIconVisibleProperty);
		}
	}
}
