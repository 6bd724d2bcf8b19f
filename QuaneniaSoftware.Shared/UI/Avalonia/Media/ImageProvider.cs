using Avalonia;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Provides the images that the controls ask for by key: plain vector images of a glyph on a circle in the colors of the current theme.
/// </summary>
public class ImageProvider {

	private const double Size = 16;

	/// <summary>
	/// Gets or sets the provider that the controls use.
	/// </summary>
	public static ImageProvider Default { get; set; } = new();

	#region Methods

	private static IImage CreateImage(Color fill, string glyph, Point? dot) {
		var pen = new Pen(Brushes.White, 1.6, lineCap: PenLineCap.Round, lineJoin: PenLineJoin.Round);
		var group = new DrawingGroup();
		group.Children.Add(new GeometryDrawing { Brush = new SolidColorBrush(fill), Geometry = new EllipseGeometry(new Rect(0, 0, Size, Size)) });
		group.Children.Add(new GeometryDrawing { Pen = pen, Geometry = StreamGeometry.Parse(glyph) });
		if (dot is { } center)
			group.Children.Add(new GeometryDrawing { Brush = Brushes.White, Geometry = new EllipseGeometry(new Rect(center.X - 1, center.Y - 1, 2, 2)) });
		return new DrawingImage(group);
	}

	private static Color GetThemeColor(string colorKey, string? brushKey, Color fallback) {
		var app = global::Avalonia.Application.Current;
		if (app is null)
			return fallback;
		if (app.TryGetResource(colorKey, app.ActualThemeVariant, out var value) && (value is Color color))
			return color;
		if ((brushKey is not null) && app.TryGetResource(brushKey, app.ActualThemeVariant, out value) && (value is ISolidColorBrush brush))
			return brush.Color;
		return fallback;
	}

	/// <summary>
	/// Returns the image of the specified key.
	/// </summary>
	/// <param name="key">The key, e.g. <c>QuaneniaSharedImageSourceError</c> or <c>QuaneniaSharedImageSourceInfoBarSuccess</c>.</param>
	/// <returns>The image, or <see langword="null"/> if the key is unknown.</returns>
	public virtual IImage? GetImageSource(string key) {
		var accent = GetThemeColor("SystemAccentColor", null, Color.FromRgb(0x00, 0x78, 0xD4));
		var error = GetThemeColor("SystemErrorTextColor", "SystemControlErrorTextForegroundBrush", Color.FromRgb(0xC4, 0x2B, 0x1C));
		var warning = Color.FromRgb(0xD8, 0x8C, 0x00);
		var success = Color.FromRgb(0x0F, 0x7B, 0x0F);
		const string cross = "M5.5,5.5 L10.5,10.5 M10.5,5.5 L5.5,10.5";
		const string exclamation = "M8,3.8 L8,9";
		const string info = "M8,7.2 L8,12";
		const string question = "M5.8,6 C5.8,3.4 10.2,3.4 10.2,6 C10.2,7.8 8,7.6 8,9.6";
		const string check = "M4.6,8.2 L7,10.6 L11.4,5.6";
		return key switch {
			"QuaneniaSharedImageSourceError" or "QuaneniaSharedImageSourceInfoBarError" => CreateImage(error, cross, null),
			"QuaneniaSharedImageSourceWarning" or "QuaneniaSharedImageSourceInfoBarWarning" => CreateImage(warning, exclamation, new Point(8, 11.8)),
			"QuaneniaSharedImageSourceInformation" or "QuaneniaSharedImageSourceInfoBarInformation" => CreateImage(accent, info, new Point(8, 4.6)),
			"QuaneniaSharedImageSourceQuestion" => CreateImage(accent, question, new Point(8, 12.2)),
			"QuaneniaSharedImageSourceInfoBarSuccess" => CreateImage(success, check, null),
			_ => null,
		};
	}

	#endregion

}
