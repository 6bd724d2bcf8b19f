namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.LogicalTree;
using global::Avalonia.Media;
using global::Avalonia.Threading;
using Input;
using Media;
using Primitives;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

public partial class UserPromptControl {

	// Properties
	/// <summary>
	/// Gets or sets the collection of buttons.
	/// </summary>
	public IEnumerable? ButtonItems {
		get => this.GetValue(ButtonItemsProperty);
		set => this.SetValue(ButtonItemsProperty, value);
	}

	/// <summary>
	/// Gets or sets the clipboard text defined by <see cref="ButtonItems"/>.
	/// </summary>
	public string? ButtonItemsClipboardText {
		get => this.GetValue(ButtonItemsClipboardTextProperty);
		set => this.SetValue(ButtonItemsClipboardTextProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the <see cref="HorizontalAlignment"/> for the button items.
	/// </summary>
	public global::Avalonia.Layout.HorizontalAlignment ButtonItemsHorizontalAlignment {
		set => this.SetValue(ButtonItemsHorizontalAlignmentProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="global::Avalonia.Styling.ControlTheme"/> to use for buttons.
	/// </summary>
	public global::Avalonia.Styling.ControlTheme? ButtonTheme {
		set => this.SetValue(ButtonThemeProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether <see cref="HasExpandedInformationContent"/> is true, or the <see cref="ExpandedInformationCollapsedHeaderText"/> or <see cref="ExpandedInformationExpandedHeaderText"/> properties are not <c>null</c>.
	/// </summary>
	public bool CanExpand {
		get => this.canExpand;
		// CanExpand is set only from OnCanExpandPropertyChanged; callers cannot assign it.
		private set => this.SetAndRaise(CanExpandProperty, ref this.canExpand, value);
	}

	/// <summary>
	/// Gets or sets the UI content for an optional checkbox.
	/// </summary>
	public object? CheckBoxContent {
		get => this.GetValue(CheckBoxContentProperty);
		set => this.SetValue(CheckBoxContentProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IDataTemplate"/> used to display <see cref="CheckBoxContent"/>.
	/// </summary>
	public IDataTemplate? CheckBoxContentTemplate {
		set => this.SetValue(CheckBoxContentTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the clipboard text defined by <see cref="CheckBoxContent"/>.
	/// </summary>
	public string? CheckBoxContentClipboardText {
		get => this.GetValue(CheckBoxContentClipboardTextProperty);
		set => this.SetValue(CheckBoxContentClipboardTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the value to return from a <c>MessageBox.Show()</c> call that uses a close button when a close button is clicked.
	/// </summary>
	public MessageBoxResult? CloseResult {
		// CoerceCloseResult fills in a value from the buttons only while this is null.
		get => this.GetValue(CloseResultProperty);
		set => this.SetValue(CloseResultProperty, value);
	}

	/// <summary>
	/// Gets or sets the clipboard text defined by the content.
	/// </summary>
	public string? ContentClipboardText {
		get => this.GetValue(ContentClipboardTextProperty);
		set => this.SetValue(ContentClipboardTextProperty, value);
	}

	/// <summary>
	/// Gets or sets a space-separated list of classes / pseudoclasses to add to the button matching <see cref="DefaultResult"/>.
	/// </summary>
	public string? DefaultButtonClasses {
		get => this.GetValue(DefaultButtonClassesProperty);
		// The string is split on spaces with empty entries dropped, so "accent  primary" yields
		// two classes. The classes are applied only to generated buttons, and only when there is
		// more than one.
		set => this.SetValue(DefaultButtonClassesProperty, value);
	}

	/// <summary>
	/// Gets or sets the result values for a <c>MessageBox.Show()</c> call whose button is not set as initial focus, and whose close button isn't clicked.
	/// </summary>
	public MessageBoxResult DefaultResult {
		get => this.GetValue(DefaultResultProperty);
		// The enum's default value means none is chosen; the first generated button then receives
		// DefaultButtonClasses.
		set => this.SetValue(DefaultResultProperty, value);
	}

	/// <summary>
	/// Gets or sets the collapsed header text.
	/// </summary>
	public string? ExpandedInformationCollapsedHeaderText {
		get => this.GetValue(ExpandedInformationCollapsedHeaderTextProperty);
		set => this.SetValue(ExpandedInformationCollapsedHeaderTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the UI content used in the body.
	/// </summary>
	public object? ExpandedInformationContent {
		get => this.GetValue(ExpandedInformationContentProperty);
		set => this.SetValue(ExpandedInformationContentProperty, value);
	}

	/// <summary>
	/// Gets or sets the clipboard text defined by <see cref="ExpandedInformationContent"/>.
	/// </summary>
	public string? ExpandedInformationContentClipboardText {
		get => this.GetValue(ExpandedInformationContentClipboardTextProperty);
		set => this.SetValue(ExpandedInformationContentClipboardTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IDataTemplate"/> used to display <see cref="ExpandedInformationContent"/>.
	/// </summary>
	public IDataTemplate? ExpandedInformationContentTemplate {
		set => this.SetValue(ExpandedInformationContentTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the expanded header text.
	/// </summary>
	public string? ExpandedInformationExpandedHeaderText {
		get => this.GetValue(ExpandedInformationExpandedHeaderTextProperty);
		set => this.SetValue(ExpandedInformationExpandedHeaderTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the UI content used in the footer area.
	/// </summary>
	public object? Footer {
		get => this.GetValue(FooterProperty);
		set => this.SetValue(FooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the clipboard text defined by <see cref="Footer"/>.
	/// </summary>
	public string? FooterClipboardText {
		get => this.GetValue(FooterClipboardTextProperty);
		set => this.SetValue(FooterClipboardTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="object"/> used to display the footer icon.
	/// </summary>
	public object? FooterIcon {
		get => this.GetValue(FooterIconProperty);
		set => this.SetValue(FooterIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IDataTemplate"/> used to display the footer icon.
	/// </summary>
	public IDataTemplate? FooterIconTemplate {
		set => this.SetValue(FooterIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IImage"/> to use for the footer icon, if <see cref="IsFooterIconVisible"/> is <c>true</c>.
	/// </summary>
	[Obsolete("Use 'FooterIcon' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public IImage? FooterImageSource {
		// This returns null whenever FooterIcon holds anything other than an IImage, such as a
		// string or a control.
		get => this.GetValue(FooterIconProperty) as IImage;
		set => this.SetValue(FooterIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IDataTemplate"/> used to display <see cref="Footer"/>.
	/// </summary>
	public IDataTemplate? FooterTemplate {
		set => this.SetValue(FooterTemplateProperty, value);
	}
	/// <summary>
	/// Gets a value indicating whether the header has a visual border or padding.
	/// </summary>
	public bool HasAlignedHeader {
		get => this.hasAlignedHeader;
		private set => this.SetAndRaise(HasAlignedHeaderProperty, ref this.hasAlignedHeader, value);
	}

	/// <summary>
	/// Gets a value indicating whether <see cref="CheckBoxContent"/> is not <c>null</c>.
	/// </summary>
	public bool HasCheckBoxContent {
		get => this.hasCheckBoxContent;
		private set => this.SetAndRaise(HasCheckBoxContentProperty, ref this.hasCheckBoxContent, value);
	}

	/// <summary>
	/// Gets a value indicating whether <see cref="ExpandedInformationContent"/> is not <c>null</c>.
	/// </summary>
	public bool HasExpandedInformationContent {
		get => this.hasExpandedInformationContent;
		private set => this.SetAndRaise(HasExpandedInformationContentProperty, ref this.hasExpandedInformationContent, value);
	}

	/// <summary>
	/// Gets a value indicating whether <see cref="FooterIcon"/> is considered valid.
	/// </summary>
	[Obsolete("Use 'IsFooterIconVisible' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public bool HasFooterImage => this.IsFooterIconVisible.GetValueOrDefault();

	/// <summary>
	/// Gets a value indicating whether <see cref="Footer"/> is not <c>null</c>.
	/// </summary>
	public bool HasFooter {
		get => this.hasFooter;
		private set => this.SetAndRaise(HasFooterProperty, ref this.hasFooter, value);
	}

	/// <summary>
	/// Gets a value indicating whether <see cref="StatusIcon"/> is considered valid.
	/// </summary>
	[Obsolete("Use 'IsStatusIconVisible' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public bool HasStatusImage => this.IsStatusIconVisible.GetValueOrDefault();

	/// <summary>
	/// Gets or sets the <see cref="IBrush"/> used for the header background.
	/// </summary>
	public IBrush? HeaderBackground {
		get => this.GetValue(HeaderBackgroundProperty);
		set => this.SetValue(HeaderBackgroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IBrush"/> used to draw the header border.
	/// </summary>
	public IBrush? HeaderBorderBrush {
		get => this.GetValue(HeaderBorderBrushProperty);
		set => this.SetValue(HeaderBorderBrushProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="Thickness"/> to use for the header border.
	/// </summary>
	public Thickness HeaderBorderThickness {
		set => this.SetValue(HeaderBorderThicknessProperty, value);
	}

	/// <summary>
	/// Gets or sets the clipboard text defined by <see cref="HeaderProperty"/>.
	/// </summary>
	public string? HeaderClipboardText {
		get => this.GetValue(HeaderClipboardTextProperty);
		set => this.SetValue(HeaderClipboardTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the Header font size.
	/// </summary>
	public double HeaderFontSize {
		set => this.SetValue(HeaderFontSizeProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IBrush"/> used for the header text.
	/// </summary>
	public IBrush? HeaderForeground {
		set => this.SetValue(HeaderForegroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="ICommand"/> to invoke when the help button is pressed.
	/// </summary>
	public ICommand? HelpCommand {
		get => this.GetValue(HelpCommandProperty);
		set => this.SetValue(HelpCommandProperty, value);
	}

	/// <summary>
	/// Gets or sets an optional parameter to pass when invoking the <see cref="HelpCommand"/>.
	/// </summary>
	public object? HelpCommandParameter {
		get => this.GetValue(HelpCommandParameterProperty);
		set => this.SetValue(HelpCommandParameterProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="ScrollBarVisibility"/> for the horizontal scrollbar.
	/// </summary>
	public ScrollBarVisibility HorizontalScrollBarVisibility {
		set => this.SetValue(HorizontalScrollBarVisibilityProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the user prompt is checked or not.
	/// </summary>
	public bool IsChecked {
		// A change toggles the :checked pseudo-class through the static class handler.
		get => this.GetValue(IsCheckedProperty);
		set => this.SetValue(IsCheckedProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the user prompt is expanded or not.
	/// </summary>
	public bool IsExpanded {
		get => this.GetValue(IsExpandedProperty);
		// A change toggles the :expanded pseudo-class through the static class handler.
		set => this.SetValue(IsExpandedProperty, value);
	}
	/// <summary>
	/// Gets a value indicating whether the <see cref="FooterIcon"/> is visible or not.
	/// </summary>
	public bool? IsFooterIconVisible => this.GetValue(IsFooterIconVisibleProperty);

	/// <summary>
	/// Gets or sets a value indicating whether shadow is enabled.
	/// </summary>
	public bool IsShadowEnabled {
		set => this.SetValue(IsShadowEnabledProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the <see cref="StatusIcon"/> is visible or not.
	/// </summary>
	public bool? IsStatusIconVisible => this.GetValue(IsStatusIconVisibleProperty);
		
	/// <summary>
	/// Invoked when the template is applied.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Get throws when the template lacks this part, so custom templates must keep
		// PART_ButtonItemsControl.
		this.buttonItemsControl = e.NameScope.Get<UserPromptButtonItemsControl>("PART_ButtonItemsControl");
		// Added as a logical child so the button items join this control's logical tree, which
		// styles and resource lookup follow.
		if (this.buttonItemsControl is ILogical l)
			this.LogicalChildren.Add(l);
		// Coercions run again now that the button items control exists.
		this.CoerceValueLocal();
	}

	/// <summary>
	/// Gets or sets the result value for a <c>MessageBox.Show()</c> call.
	/// </summary>
	public object? Result {
		get => this.GetValue(ResultProperty);
		// CoerceResult raises Responding for non-null values, and a handler may replace or cancel
		// the response.
		set => this.SetValue(ResultProperty, value);
	}

	/// <summary>
	/// Gets or sets which predefined set of buttons to show for the prompt.
	/// </summary>
	public MessageBoxButtons StandardButtons {
		get => this.GetValue(StandardButtonsProperty);
		// StandardButtons only affects the prompt while ButtonItems is null.
		set => this.SetValue(StandardButtonsProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the value to use for standard status icons.
	/// </summary>
	public object? StatusIcon {
		get => this.GetValue(StatusIconProperty);
		// When null, this falls back to the image for StandardStatusIcon.
		set => this.SetValue(StatusIconProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the <see cref="IDataTemplate"/> used to display the status icon.
	/// </summary>
	public IDataTemplate? StatusIconTemplate {
		set => this.SetValue(StatusIconTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the MessageBoxImage to use to display the status icon.
	/// </summary>
	public MessageBoxImage StandardStatusIcon {
		get => this.GetValue(StandardStatusIconProperty);
		set => this.SetValue(StandardStatusIconProperty, value);
	}
	
	/// <summary>
	/// Gets or sets the <see cref="IImage"/> to use for the status icon, if <see cref="IsStatusIconVisible"/> is <c>true</c>.
	/// </summary>
	[Obsolete("Use 'StatusIcon' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public IImage? StatusImageSource {
		// This returns null whenever StatusIcon holds anything other than an IImage.
		get => this.GetValue(StatusIconProperty) as IImage;
		set => this.SetValue(StatusIconProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="ScrollBarVisibility"/> for the vertical scrollbar.
	/// </summary>
	public ScrollBarVisibility VerticalScrollBarVisibility {
		set => this.SetValue(VerticalScrollBarVisibilityProperty, value);
	}
}
