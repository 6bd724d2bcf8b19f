using System;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using System.Globalization;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a control that presents avatar text in a consistent manner.
/// </summary>
public class AvatarTextPresenter : Control {

	/// <summary>
	/// Identifies the <see cref="FontFamily"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<FontFamily?> FontFamilyProperty;

	/// <summary>
	/// Identifies the <see cref="FontWeight"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<FontWeight> FontWeightProperty;

	/// <summary>
	/// Identifies the <see cref="Foreground"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> ForegroundProperty;

	/// <summary>
	/// Identifies the <see cref="Text"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TextProperty;

	/// <summary>
	/// Initializes the <see cref="AvatarTextPresenter"/> class.
	/// </summary>
	static AvatarTextPresenter() {
		FontFamilyProperty = TextBlock.FontFamilyProperty.AddOwner<AvatarTextPresenter>();
		FontWeightProperty = TextBlock.FontWeightProperty.AddOwner<AvatarTextPresenter>();
		ForegroundProperty = TextBlock.ForegroundProperty.AddOwner<AvatarTextPresenter>();
		TextProperty = AvaloniaProperty.Register<AvatarTextPresenter, string?>(nameof(Text));

		AffectsRender<AvatarTextPresenter>(
			FontFamilyProperty,
			FontWeightProperty,
			ForegroundProperty,
			TextProperty
		);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="AvatarTextPresenter"/> class.
	/// </summary>
	public AvatarTextPresenter() {
		FlowDirection = FlowDirection.LeftToRight;
	}


	/// <summary>
	/// Gets the font family.
	/// </summary>
	/// <returns>The font family.</returns>
	public FontFamily? FontFamily {
		get => GetValue(FontFamilyProperty);
	}

	/// <summary>
	/// Gets the font weight.
	/// </summary>
	/// <returns>The font weight.</returns>
	public FontWeight FontWeight {
		get => GetValue(FontWeightProperty);
	}

	/// <summary>
	/// Gets the foreground brush.
	/// </summary>
	/// <returns>
	/// The foreground brush.
	/// </returns>
	public IBrush? Foreground {
		get => GetValue(ForegroundProperty);
	}

	/// <summary>
	/// Renders the text centered within the control, reducing the font size until it fits.
	/// </summary>
	/// <param name="context">
	/// The drawing instructions for a control.
	/// </param>
	public override void Render(DrawingContext context) {
		// Call base
		base.Render(context);

		var text = Text;
		if (!string.IsNullOrEmpty(text)) {
			var fontSize = Math.Max(8, (0.5 * Bounds.Height).Round());
			var typeface = new Typeface(FontFamily!, default, FontWeight, FontStretch.Normal);
			var formattedText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Foreground);
			var textSize = Math.Max(formattedText.Width, formattedText.Height);
			var safeMargins = (0.35 * Bounds.Height).Round();
			while ((textSize + safeMargins > Bounds.Height) && (fontSize > 8)) {
				fontSize = (fontSize - 1).Round();
				formattedText = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Foreground);
				textSize = Math.Max(formattedText.Width, formattedText.Height);
			}

			var origin = new Point((Bounds.Width - formattedText.Width) / 2, (Bounds.Height - formattedText.Height) / 2);
			context.DrawText(formattedText, origin);
		}
	}

	/// <summary>
	/// Gets the text value.
	/// </summary>
	/// <returns>The string value.</returns>
	public string? Text {
		get => GetValue(TextProperty);
	}
}
