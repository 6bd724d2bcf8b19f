namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Media;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Properties.Fundamentals;
using Automation.Peers;
using Media;
using Themes;


/// <summary>
/// A control used to represent a person, typically with their initials.
/// </summary>
[PseudoClasses(":empty")]
public class Avatar : Button {

	private static readonly char[] whitespaceCommaAndPeriod = [' ', '.', ','];

	/// <summary>
	/// The DependencyProperty for the <see cref="Description"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> DescriptionProperty =
		AvaloniaProperty.Register<Avatar, string?>(nameof(Description));

	/// <summary>
	/// The DependencyProperty for the EmptyContentTemplate property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> EmptyContentTemplateProperty =
		AvaloniaProperty.Register<Avatar, IDataTemplate?>("EmptyContentTemplate");

	/// <summary>
	/// The DependencyProperty for the <see cref="TextAppearanceKind"/> property.
	/// </summary>
	public static readonly StyledProperty<AvatarTextAppearanceKind> TextAppearanceKindProperty =
		AvaloniaProperty.Register<Avatar, AvatarTextAppearanceKind>(nameof(TextAppearanceKind),
			AvatarTextAppearanceKind.AutomaticSolid);

	static Avatar() {
		BackgroundProperty.OverrideMetadata<Avatar>(new StyledPropertyMetadata<IBrush?>(
			coerce: static (sender, value) => ((Avatar)sender).OnCoerceBackground(value)
		));

		ContentProperty.OverrideMetadata<Avatar>(new StyledPropertyMetadata<object?>(
			coerce: static (sender, value) => ((Avatar)sender).OnCoerceContent(value)
		));
		ContentProperty.Changed.AddClassHandler<Avatar, object?>((x, e) => {
			x.OnUpdateUI();
		});

		DescriptionProperty.Changed.AddClassHandler<Avatar, string?>((x, e) => {
			x.OnUpdateTheme();
		});

		FocusableProperty.OverrideDefaultValue<Avatar>(false);

		ForegroundProperty.OverrideMetadata<Avatar>(new StyledPropertyMetadata<IBrush?>(
			coerce: static (sender, value) => ((Avatar)sender).OnCoerceForeground(value)
		));

		TextAppearanceKindProperty.Changed.AddClassHandler<Avatar, AvatarTextAppearanceKind>((x, e) => {
			x.OnTextAppearanceKindPropertyChanged();
		});
	}

	/// <summary>
	/// Initializes a new <see cref="Avatar"/> instance.
	/// </summary>
	public Avatar() {
		// Validate
		AssemblyInfo.Instance.ValidateLicense(this);

		// Initialize properties
		OnUpdatePseudoClasses();
	}

	/// <summary>
	/// A callback called when the <see cref="BackgroundProperty"/> is changing.
	/// </summary>
	/// <param name="value">The value that is changing.</param>
	/// <returns>The value to use.</returns>
	IBrush? OnCoerceBackground(IBrush? value) {
		var textAppearanceKind = TextAppearanceKind;
		if (textAppearanceKind != AvatarTextAppearanceKind.Manual
			&& TryGetAutomaticAppearanceColors(textAppearanceKind, out var backgroundColor, out _))
			return new SolidColorBrush(backgroundColor.Value);
		return value;
	}

	/// <summary>
	/// A callback called when the <see cref="ContentControl.ContentProperty"/> is changing.
	/// </summary>
	/// <param name="value">The value that is changing.</param>
	/// <returns>The value to use.</returns>
	object? OnCoerceContent(object? value) {
		if (value == null) {
			var initials = InitialsFromString(Description);
			if (!String.IsNullOrEmpty(initials))
				return initials;
		}

		return value;
	}

	/// <summary>
	/// A callback called when the <see cref="ForegroundProperty"/> is changing.
	/// </summary>
	/// <param name="value">The value that is changing.</param>
	/// <returns>The value to use.</returns>
	IBrush? OnCoerceForeground(IBrush? value) {
		var textAppearanceKind = TextAppearanceKind;
		if (textAppearanceKind != AvatarTextAppearanceKind.Manual
			&& TryGetAutomaticAppearanceColors(textAppearanceKind, out _, out var foregroundColor))
			return new SolidColorBrush(foregroundColor.Value);
		return value;
	}

	/// <summary>
	/// Determines whether to use colors for the avatar.
	/// </summary>
	/// <param name="textAppearanceKind">The <see cref="AvatarTextAppearanceKind"/>.</param>
	/// <returns><c>true</c> if automatic colors were determined; otherwise, <c>false</c>.</returns>
	bool TryGetAutomaticAppearanceColors(AvatarTextAppearanceKind textAppearanceKind, [NotNullWhen(true)] out Color? backgroundColor, [NotNullWhen(true)] out Color? foregroundColor) {
		if (Content is string content && !String.IsNullOrEmpty(content)) {
			var hue = UIColor.GetHueFromString(content);
			var isDarkMode = IsDarkMode;

			UIColor backgroundFill;
			UIColor foregroundFill;
			if (textAppearanceKind == AvatarTextAppearanceKind.AutomaticPastel) {
				if (isDarkMode) {
					backgroundFill = UIColor.FromOklch(0.6, 0.085, hue);
					backgroundFill.HslLightness *= 0.55;
					foregroundFill = UIColor.FromOklch(0.8, 0.1, hue);
				}
				else {
					backgroundFill = UIColor.FromOklch(0.8, 0.085, hue);
					var lightnessIncrease = 0.4 * (1 - backgroundFill.HslLightness);
					backgroundFill.HslLightness += lightnessIncrease;
					foregroundFill = UIColor.FromOklch(0.6, 0.1, hue);
					foregroundFill.HslLightness *= 0.6;
				}
			}
			else {
				if (isDarkMode) {
					backgroundFill = UIColor.FromOklch(0.6, 0.1, hue);
					foregroundFill = Colors.White;
				}
				else {
					backgroundFill = UIColor.FromOklch(0.6, 0.1, hue);
					backgroundFill.HslLightness *= 0.9;
					foregroundFill = Colors.White;
				}
			}

			backgroundColor = backgroundFill;
			foregroundColor = foregroundFill;
			return true;
		}

		backgroundColor = null;
		foregroundColor = null;
		return false;
	}

	/// <summary>
	/// Gets the initials from the specified string.
	/// </summary>
	/// <param name="value">The string.</param>
	/// <returns>The initials.</returns>
	static string? InitialsFromString(string? value) {
		var text = value?.Trim();
		if (!String.IsNullOrEmpty(text)) {
			// Remove any email address starting with an '@' character since the name will usually precede it
			var atCharIndex = text.IndexOf('@');
			if (atCharIndex > 0)
				text = text.Substring(0, atCharIndex);

			var firstChar = text.FirstOrDefault(char.IsLetterOrDigit);
			if (firstChar != default) {
				// Find the last whitespace, comma, or period character and include the first letter/digit afterward
				var whitespaceCommaOrPeriodCharIndex = text.IndexOf(firstChar);
				var lastWhitespaceCommaOrPeriodCharIndex = text.LastIndexOfAny(whitespaceCommaAndPeriod);
				while (whitespaceCommaOrPeriodCharIndex < lastWhitespaceCommaOrPeriodCharIndex) {
					var next = text[(lastWhitespaceCommaOrPeriodCharIndex + 1)..];
					var secondChar = next.FirstOrDefault(char.IsLetterOrDigit);
					if (secondChar != default)
						return $"{firstChar}{secondChar}".ToUpperInvariant();
					lastWhitespaceCommaOrPeriodCharIndex = text.LastIndexOfAny(whitespaceCommaAndPeriod, lastWhitespaceCommaOrPeriodCharIndex - 1);
				}

				return firstChar.ToString().ToUpperInvariant();
			}

			var firstCharOfText = text.First();
			return firstCharOfText.ToString().ToUpperInvariant();
		}

		return null;
	}

	/// <summary>
	/// Gets a value indicating whether the current <see cref="StyledElement.ActualThemeVariant"/> is dark mode.
	/// </summary>
	bool IsDarkMode => ActualThemeVariant.IsDark();

	/// <summary>
	/// Called when the text appearance has changed.
	/// </summary>
	void OnTextAppearanceKindPropertyChanged() {
		CoerceValue(BackgroundProperty);
		CoerceValue(ForegroundProperty);
	}

	/// <summary>
	/// Called when the content and colors should be coerced again.
	/// </summary>
	void OnUpdateTheme() {
		CoerceValue(ContentProperty);
		CoerceValue(BackgroundProperty);
		CoerceValue(ForegroundProperty);
	}

	/// <summary>
	/// Called when the UI should be updated.
	/// </summary>
	void OnUpdateUI() {
		CoerceValue(BackgroundProperty);
		CoerceValue(ForegroundProperty);
		OnUpdatePseudoClasses();
	}

	/// <summary>
	/// Called when pseudoclasses should be updated.
	/// </summary>
	void OnUpdatePseudoClasses() {
		var isEmpty = Content == null || string.Empty.Equals(Content);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":empty", isEmpty);
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		// Enforce square arrange
		var size = Math.Min(finalSize.Width, finalSize.Height);
		var squareFinalSize = new Size(size, size);

		return base.ArrangeOverride(squareFinalSize);
	}

	/// <summary>
	/// Gets or sets the textual description for the represented person.
	/// </summary>
	public string? Description {
		get => GetValue(DescriptionProperty);
		set => SetValue(DescriptionProperty, value);
	}

	/// <summary>
	/// Gets or sets the template of the content shown while the avatar has none.
	/// </summary>
	public IDataTemplate? EmptyContentTemplate {
		get => GetValue(EmptyContentTemplateProperty);
		set => SetValue(EmptyContentTemplateProperty, value);
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {
		var desiredSize = base.MeasureOverride(availableSize);

		var border = BorderThickness;
		var padding = Padding;
		if ((desiredSize.Width <= border.Left + padding.Left + padding.Right + border.Right) &&
			(desiredSize.Height <= border.Top + padding.Top + padding.Bottom + border.Bottom)) {
			// Enforce square measure
			var size = Math.Min(availableSize.Width, availableSize.Height);
			if (double.IsPositiveInfinity(size)) {
				var defaultSize = AvatarGroup.ItemLengthProperty.GetDefaultValue(typeof(AvatarGroup))!;
				desiredSize = new Size(defaultSize, defaultSize);
			}
			else {
				desiredSize = new Size(size, size);
			}
		}

		return desiredSize;
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new AvatarAutomationPeer(this);
	}

	/// <summary>
	/// Gets or sets how the <see cref="Avatar"/>-related text content should be displayed.
	/// The default value is <see cref="AvatarTextAppearanceKind.AutomaticSolid"/>.
	/// </summary>
	public AvatarTextAppearanceKind TextAppearanceKind {
		get => GetValue(TextAppearanceKindProperty);
		set => SetValue(TextAppearanceKindProperty, value);
	}

	/// <summary>
	/// Returns a <see cref="String"/> that represents the current <see cref="object"/>.
	/// </summary>
	/// <returns>
	/// A <see cref="String"/> that represents the current <see cref="object"/>.
	/// </returns>
	public override string ToString() {
		return $"{GetType().FullName}[Description='{Description}']";
	}

}
