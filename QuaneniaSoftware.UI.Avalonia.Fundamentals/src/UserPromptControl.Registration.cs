/*
 * Registers every Avalonia property of UserPromptControl in its static constructor and gives a few
 * of them CLR accessors. Styled properties carry settable values and defaults, and several have a
 * coerce callback. Direct properties registered with a getter only expose read-only state that the
 * instance computes. The obsolete image properties are direct properties whose accessors forward
 * to the icon properties that replace them, which is why CS0618 is suppressed for the rest of the
 * file. The logger is created first, and StaticInitialize is called last, once every property
 * field has been assigned.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls;

using QuaneniaSoftware.Logging;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Data;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using global::Avalonia.Styling;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Input;

#pragma warning disable CS0618 // The obsolete properties are registered here as views over their replacements

public partial class UserPromptControl {

	#region Registration

	/// <summary>
	/// Registers the properties of the <see cref="UserPromptControl"/> class and wires their coerce and changed handlers.
	/// </summary>
	static UserPromptControl() {
		// Assigned in the static constructor, so the logger field is static and one logger serves
		// every instance.
		logger = LoggerFactory.DefaultInstance.CreateLogger<UserPromptControl>();

		// Attached properties of the buttons
		ButtonClipboardTextProperty = AvaloniaProperty.RegisterAttached<UserPromptControl, AvaloniaObject, string?>("ButtonClipboardText");
		// Like ButtonClipboardText, this is registered with AvaloniaObject as host, so it can be
		// set on any object, such as each button, and not only on the prompt. An unset
		// ButtonResult reads as MessageBoxResult.None, the default of the enum.
		ButtonResultProperty = AvaloniaProperty.RegisterAttached<UserPromptControl, AvaloniaObject, MessageBoxResult>("ButtonResult");

		// Buttons
		ButtonItemsProperty = AvaloniaProperty.Register<UserPromptControl, IEnumerable?>(nameof(ButtonItems), coerce: CoerceButtonItems);
		// Each part's ClipboardText property has its own coerce callback, so the value is not
		// stored exactly as set. This holds for the buttons here and for the check box, content,
		// expanded information, footer and header below.
		ButtonItemsClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ButtonItemsClipboardText), coerce: CoerceButtonItemsClipboardText);
		// Buttons align to the right unless another alignment is set.
		ButtonItemsHorizontalAlignmentProperty = AvaloniaProperty.Register<UserPromptControl, HorizontalAlignment>(nameof(ButtonItemsHorizontalAlignment), HorizontalAlignment.Right);
		ButtonThemeProperty = AvaloniaProperty.Register<UserPromptControl, ControlTheme?>(nameof(ButtonTheme));
		// Nullable, so an unset CloseResult (null) differs from MessageBoxResult.None; any value
		// set still passes through CoerceCloseResult.
		CloseResultProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxResult?>(nameof(CloseResult), coerce: CoerceCloseResult);
		// Defaults to the single class name accent.
		DefaultButtonClassesProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(DefaultButtonClasses), "accent");
		DefaultResultProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxResult>(nameof(DefaultResult));
		// Typed object rather than MessageBoxResult, so it can hold values besides the standard
		// results; CoerceResult runs on every set.
		ResultProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(Result), coerce: CoerceResult);
		// With no value set, the prompt offers just the OK button (MessageBoxButtons.OK, 0x1).
		StandardButtonsProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxButtons>(nameof(StandardButtons), MessageBoxButtons.OK);

		// Check box
		CheckBoxContentProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(CheckBoxContent), coerce: CoerceNullIfEmpty);
		CheckBoxContentClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(CheckBoxContentClipboardText), coerce: CoerceCheckBoxContentClipboardText);
		CheckBoxContentTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(CheckBoxContentTemplate));
		// TwoWay by default, so a binding with no explicit mode also writes the user's toggle back
		// to its source; IsExpanded below does the same.
		IsCheckedProperty = AvaloniaProperty.Register<UserPromptControl, bool>(nameof(IsChecked), defaultBindingMode: BindingMode.TwoWay);

		// Content
		ContentClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ContentClipboardText), coerce: CoerceContentClipboardText);
		// Positive infinity leaves the content area unbounded until a limit is set;
		// ContentMaxWidth works the same way.
		ContentMaxHeightProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(ContentMaxHeight), double.PositiveInfinity);
		ContentMaxWidthProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(ContentMaxWidth), double.PositiveInfinity);
		// Disabled horizontal scrolling keeps content within the available width. Auto vertical
		// scrolling shows a bar only when the content is taller than the viewport.
		HorizontalScrollBarVisibilityProperty = AvaloniaProperty.Register<UserPromptControl, ScrollBarVisibility>(nameof(HorizontalScrollBarVisibility), ScrollBarVisibility.Disabled);
		VerticalScrollBarVisibilityProperty = AvaloniaProperty.Register<UserPromptControl, ScrollBarVisibility>(nameof(VerticalScrollBarVisibility), ScrollBarVisibility.Auto);

		// Expanded information
		ExpandedInformationCollapsedHeaderTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ExpandedInformationCollapsedHeaderText));
		// Shares CoerceNullIfEmpty with CheckBoxContent, Footer and Header, so all four content
		// parts follow one coercion rule.
		ExpandedInformationContentProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(ExpandedInformationContent), coerce: CoerceNullIfEmpty);
		ExpandedInformationContentClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ExpandedInformationContentClipboardText), coerce: CoerceExpandedInformationContentClipboardText);
		ExpandedInformationContentTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(ExpandedInformationContentTemplate));
		ExpandedInformationExpandedHeaderTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(ExpandedInformationExpandedHeaderText));
		IsExpandedProperty = AvaloniaProperty.Register<UserPromptControl, bool>(nameof(IsExpanded), defaultBindingMode: BindingMode.TwoWay);

		// Footer
		FooterProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(Footer), coerce: CoerceNullIfEmpty);
		FooterClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(FooterClipboardText), coerce: CoerceFooterClipboardText);
		FooterIconProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(FooterIcon));
		FooterIconTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(FooterIconTemplate));
		FooterTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(FooterTemplate));
		// Nullable with a coerce callback, as IsStatusIconVisible is below, so an unset value
		// stays distinct from false.
		IsFooterIconVisibleProperty = AvaloniaProperty.Register<UserPromptControl, bool?>(nameof(IsFooterIconVisible), coerce: CoerceIsFooterIconVisible);

		// Header
		HeaderProperty.OverrideMetadata<UserPromptControl>(new StyledPropertyMetadata<object?>(coerce: CoerceNullIfEmpty));
		// HeaderProperty just above is not registered here. OverrideMetadata adds
		// CoerceNullIfEmpty to it for UserPromptControl only and leaves other owners of that
		// property unchanged.
		HeaderBackgroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(HeaderBackground));
		HeaderBorderBrushProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(HeaderBorderBrush));
		HeaderBorderThicknessProperty = AvaloniaProperty.Register<UserPromptControl, Thickness>(nameof(HeaderBorderThickness));
		HeaderClipboardTextProperty = AvaloniaProperty.Register<UserPromptControl, string?>(nameof(HeaderClipboardText), coerce: CoerceHeaderClipboardText);
		// Header text defaults to 16 device-independent units.
		HeaderFontSizeProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(HeaderFontSize), 16d);
		HeaderForegroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(HeaderForeground));

		// Help
		HelpCommandProperty = AvaloniaProperty.Register<UserPromptControl, ICommand?>(nameof(HelpCommand));
		HelpCommandParameterProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(HelpCommandParameter));

		// Status icon
		IsStatusIconVisibleProperty = AvaloniaProperty.Register<UserPromptControl, bool?>(nameof(IsStatusIconVisible), coerce: CoerceIsStatusIconVisible);
		// Unset, StandardStatusIcon is MessageBoxImage.None, the first enum value; StatusIcon
		// below is coerced on every set.
		StandardStatusIconProperty = AvaloniaProperty.Register<UserPromptControl, MessageBoxImage>(nameof(StandardStatusIcon));
		StatusIconProperty = AvaloniaProperty.Register<UserPromptControl, object?>(nameof(StatusIcon), coerce: CoerceStatusIcon);
		StatusIconTemplateProperty = AvaloniaProperty.Register<UserPromptControl, IDataTemplate?>(nameof(StatusIconTemplate));

		// Appearance
		ElevationProperty = AvaloniaProperty.Register<UserPromptControl, int>(nameof(Elevation));
		// AddOwner reuses the property defined on ThemeProperties rather than registering a
		// separate one, so a value applied to that property is the value this control reads.
		IsAnimationEnabledProperty = Themes.ThemeProperties.IsAnimationEnabledProperty.AddOwner<UserPromptControl>();
		// Shadows are on by default, black at 0.3 opacity.
		IsShadowEnabledProperty = AvaloniaProperty.Register<UserPromptControl, bool>(nameof(IsShadowEnabled), true);
		ShadowColorProperty = AvaloniaProperty.Register<UserPromptControl, Color>(nameof(ShadowColor), Colors.Black);
		ShadowOpacityProperty = AvaloniaProperty.Register<UserPromptControl, double>(nameof(ShadowOpacity), 0.3d);
		TrayBackgroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(TrayBackground));
		TrayForegroundProperty = AvaloniaProperty.Register<UserPromptControl, IBrush?>(nameof(TrayForeground));

		// Read-only state
		CanExpandProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(CanExpand), o => o.CanExpand);
		// These direct properties have a getter only, so the property system treats them as
		// read-only. Each one reads the CLR property of the same name on the instance instead of
		// storing a value.
		HasAlignedHeaderProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasAlignedHeader), o => o.HasAlignedHeader);
		HasCheckBoxContentProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasCheckBoxContent), o => o.HasCheckBoxContent);
		HasExpandedInformationContentProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasExpandedInformationContent), o => o.HasExpandedInformationContent);
		HasFooterProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasFooter), o => o.HasFooter);
		HasHeaderProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasHeader), o => o.HasHeader);

		// Obsolete views over the icon properties
		FooterImageSourceProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, IImage?>(nameof(FooterImageSource), o => o.FooterImageSource, (o, v) => o.FooterImageSource = v);
		// Getter-only, like the read-only state above. FooterImageSource, StandardStatusImage and
		// StatusImageSource also take a setter, so they can still be written through SetValue or a
		// binding.
		HasFooterImageProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasFooterImage), o => o.HasFooterImage);
		HasStatusImageProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, bool>(nameof(HasStatusImage), o => o.HasStatusImage);
		// Reads and writes go through the StandardStatusImage accessors, which forward to
		// StandardStatusIcon, so the old and new names share one stored value.
		StandardStatusImageProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, MessageBoxImage>(nameof(StandardStatusImage), o => o.StandardStatusImage, (o, v) => o.StandardStatusImage = v);
		StatusImageSourceProperty = AvaloniaProperty.RegisterDirect<UserPromptControl, IImage?>(nameof(StatusImageSource), o => o.StatusImageSource, (o, v) => o.StatusImageSource = v);

		StaticInitialize();
	}

	#endregion

	#region Properties

	/// <summary>
	/// Gets or sets the maximum height of the content area.
	/// </summary>
	public double ContentMaxHeight {
		get => this.GetValue(ContentMaxHeightProperty);
		set => this.SetValue(ContentMaxHeightProperty, value);
	}

	/// <summary>
	/// Gets or sets the maximum width of the content area.
	/// </summary>
	public double ContentMaxWidth {
		get => this.GetValue(ContentMaxWidthProperty);
		set => this.SetValue(ContentMaxWidthProperty, value);
	}

	/// <summary>
	/// Gets or sets the elevation of the prompt.
	/// </summary>
	public int Elevation {
		// Stored as given with a default of 0, since the property has no coerce callback.
		get => this.GetValue(ElevationProperty);
		set => this.SetValue(ElevationProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether animations are enabled.
	/// </summary>
	public bool IsAnimationEnabled {
		// This is the theme property owned here as well, not a per-control registration of its
		// own.
		get => this.GetValue(IsAnimationEnabledProperty);
		set => this.SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets the colour of the shadow.
	/// </summary>
	public Color ShadowColor {
		get => this.GetValue(ShadowColorProperty);
		set => this.SetValue(ShadowColorProperty, value);
	}

	/// <summary>
	/// Gets or sets the opacity of the shadow.
	/// </summary>
	public double ShadowOpacity {
		// Defaults to 0.3 and is stored as given, since the property has no coerce callback.
		get => this.GetValue(ShadowOpacityProperty);
		set => this.SetValue(ShadowOpacityProperty, value);
	}

	/// <summary>
	/// Gets or sets the standard status icon.
	/// </summary>
	[Obsolete("Use 'StandardStatusIcon' instead.", error: false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[Browsable(false)]
	public MessageBoxImage StandardStatusImage {
		// Holds no value of its own: getting or setting goes straight to StandardStatusIcon.
		get => this.StandardStatusIcon;
		set => this.StandardStatusIcon = value;
	}

	/// <summary>
	/// Gets or sets the <see cref="IBrush"/> used for the background of the button tray.
	/// </summary>
	public IBrush? TrayBackground {
		get => this.GetValue(TrayBackgroundProperty);
		set => this.SetValue(TrayBackgroundProperty, value);
	}

	/// <summary>
	/// Gets or sets the <see cref="IBrush"/> used for the foreground of the button tray.
	/// </summary>
	public IBrush? TrayForeground {
		get => this.GetValue(TrayForegroundProperty);
		set => this.SetValue(TrayForegroundProperty, value);
	}

	#endregion

}
