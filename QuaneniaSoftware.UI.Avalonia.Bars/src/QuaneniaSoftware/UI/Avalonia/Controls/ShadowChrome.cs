using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a border that casts a shadow around its child, such as the content of a popup.
/// </summary>
public class ShadowChrome : Border {
	/// <summary>
	/// Identifies the <see cref="Depth"/> property.
	/// </summary>
	public static readonly StyledProperty<int> DepthProperty =
		AvaloniaProperty.Register<ShadowChrome, int>(nameof(Depth), 4);

	private const double Angle = 270;

	static ShadowChrome() {
		DepthProperty.Changed.AddClassHandler<ShadowChrome>((x, e) => x.UpdateShadow());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ShadowChrome"/> class.
	/// </summary>
	public ShadowChrome() {
		this.UpdateShadow();
	}

	/// <summary>
	/// Gets or sets the depth of the shadow, in pixels.
	/// </summary>
	public int Depth {
		get => this.GetValue(DepthProperty);
		set => this.SetValue(DepthProperty, value);
	}

	/// <summary>
	/// Returns the room that a shadow of the specified direction and depth takes on each side of the element that casts it.
	/// </summary>
	/// <param name="angle">The direction in which the shadow falls, in degrees counterclockwise from the right; 270 falls down.</param>
	/// <param name="depth">The depth of the shadow, in pixels.</param>
	/// <returns>The room on each side.</returns>
	public static Thickness GetShadowThickness(double angle, int depth) {
		var offset = GetShadowOffset(angle, depth);
		var blur = 2.0 * depth;
		return new Thickness(Math.Max(0, blur - offset.X), Math.Max(0, blur - offset.Y), Math.Max(0, blur + offset.X), Math.Max(0, blur + offset.Y));
	}

	private static Vector GetShadowOffset(double angle, int depth) {
		var radians = angle * Math.PI / 180;
		return new Vector(Math.Round(Math.Cos(radians) * depth / 2, 2), Math.Round(-Math.Sin(radians) * depth / 2, 2));
	}

	private void UpdateShadow() {
		var depth = this.Depth;
		var offset = GetShadowOffset(Angle, depth);
		this.BoxShadow = new BoxShadows(new BoxShadow { OffsetX = offset.X, OffsetY = offset.Y, Blur = 2.0 * depth, Color = Color.FromArgb(0x40, 0, 0, 0) });
		this.Margin = GetShadowThickness(Angle, depth);
	}
}
