using System;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Represents a color with double-precision RGB components, which can be read and changed in the HSL space and made from OKLCH or from a mix.
/// </summary>
public struct UIColor {

	private double r, g, b, a;

	/// <summary>
	/// Initializes a new instance of the <see cref="UIColor"/> struct.
	/// </summary>
	/// <param name="r">The red component (0 to 1).</param>
	/// <param name="g">The green component (0 to 1).</param>
	/// <param name="b">The blue component (0 to 1).</param>
	/// <param name="a">The alpha component (0 to 1).</param>
	private UIColor(double r, double g, double b, double a) {
		this.r = Clamp(r);
		this.g = Clamp(g);
		this.b = Clamp(b);
		this.a = Clamp(a);
	}

	#region Properties

	/// <summary>
	/// Gets or sets the lightness (0 to 1) in the HSL space; setting it keeps the hue and the saturation.
	/// </summary>
	public double HslLightness {
		readonly get => ToHsl().L;
		set {
			var (h, s, _) = ToHsl();
			this = FromHsl(h, s, value, a);
		}
	}

	/// <summary>
	/// Gets or sets the alpha component (0 to 255).
	/// </summary>
	public byte RgbAlpha {
		readonly get => ToByte(a);
		set => a = value / 255.0;
	}

	#endregion

	#region Methods

	private static double Clamp(double value) => double.IsNaN(value) ? 0 : Math.Clamp(value, 0, 1);

	private static UIColor FromHsl(double h, double s, double l, double alpha) {
		l = Clamp(l);
		var c = (1 - Math.Abs(2 * l - 1)) * Clamp(s);
		var x = c * (1 - Math.Abs((h / 60) % 2 - 1));
		var m = l - c / 2;
		var (r1, g1, b1) = (h / 60) switch {
			< 1 => (c, x, 0d),
			< 2 => (x, c, 0d),
			< 3 => (0d, c, x),
			< 4 => (0d, x, c),
			< 5 => (x, 0d, c),
			_ => (c, 0d, x),
		};
		return new UIColor(r1 + m, g1 + m, b1 + m, alpha);
	}

	/// <summary>
	/// Returns the linear mix of two colors, alpha included.
	/// </summary>
	/// <param name="color1">The first color.</param>
	/// <param name="color2">The second color.</param>
	/// <param name="amount">The share of the second color (0 to 1).</param>
	/// <returns>The mixed color.</returns>
	public static UIColor FromMix(UIColor color1, UIColor color2, double amount) {
		amount = Clamp(amount);
		double Mix(double c1, double c2) => c1 + (c2 - c1) * amount;
		return new UIColor(Mix(color1.r, color2.r), Mix(color1.g, color2.g), Mix(color1.b, color2.b), Mix(color1.a, color2.a));
	}

	/// <summary>
	/// Returns the opaque sRGB color of the specified OKLCH coordinates, clipped to the sRGB gamut.
	/// </summary>
	/// <param name="l">The perceived lightness (0 to 1).</param>
	/// <param name="c">The chroma (0 to about 0.4).</param>
	/// <param name="h">The hue, in degrees.</param>
	/// <returns>The color.</returns>
	public static UIColor FromOklch(double l, double c, double h) {
		var hr = h * Math.PI / 180;
		var (oa, ob) = (c * Math.Cos(hr), c * Math.Sin(hr));
		var lc = Math.Pow(l + 0.3963377774 * oa + 0.2158037573 * ob, 3);
		var mc = Math.Pow(l - 0.1055613458 * oa - 0.0638541728 * ob, 3);
		var sc = Math.Pow(l - 0.0894841775 * oa - 1.2914855480 * ob, 3);
		static double Gamma(double v) => (v <= 0.0031308) ? 12.92 * v : 1.055 * Math.Pow(v, 1 / 2.4) - 0.055;
		return new UIColor(
			Gamma(4.0767416621 * lc - 3.3077115913 * mc + 0.2309699292 * sc),
			Gamma(-1.2684380046 * lc + 2.6097574011 * mc - 0.3413193965 * sc),
			Gamma(-0.0041960863 * lc - 0.7034186147 * mc + 1.7076147010 * sc),
			1);
	}

	/// <summary>
	/// Returns a hue (0 to 360 degrees) that the specified text always maps to.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns>The hue, in degrees.</returns>
	public static double GetHueFromString(string text) {
		var hash = 2166136261u;
		foreach (var ch in text ?? string.Empty)
			hash = unchecked((hash ^ ch) * 16777619u);
		return hash % 360;
	}

	/// <summary>
	/// Returns this color tinted by the specified color: the hue and saturation of the tint, with the lightness and alpha of this color.
	/// </summary>
	/// <param name="tintColor">The tint color.</param>
	/// <returns>The tinted color.</returns>
	public readonly UIColor Tint(Color tintColor) {
		var (h, s, _) = ((UIColor)tintColor).ToHsl();
		return FromHsl(h, s, HslLightness, a);
	}

	private static byte ToByte(double value) => (byte)Math.Round(value * 255);

	private readonly (double H, double S, double L) ToHsl() {
		var max = Math.Max(r, Math.Max(g, b));
		var min = Math.Min(r, Math.Min(g, b));
		var l = (max + min) / 2;
		var d = max - min;
		if (d <= 0)
			return (0, 0, l);
		var s = d / (1 - Math.Abs(2 * l - 1));
		var h = (max == r) ? 60 * (((g - b) / d + 6) % 6)
			: (max == g) ? 60 * ((b - r) / d + 2)
			: 60 * ((r - g) / d + 4);
		return (h, s, l);
	}

	/// <summary>
	/// Returns this color with its components rounded to the 8-bit RGB values of a <see cref="Color"/>.
	/// </summary>
	/// <returns>The RGB color.</returns>
	public readonly UIColor ToRgb() => (Color)this;

	#endregion

	#region Operators

	/// <summary>
	/// Converts a <see cref="Color"/> to a <see cref="UIColor"/>.
	/// </summary>
	/// <param name="color">The color.</param>
	public static implicit operator UIColor(Color color) => new(color.R / 255.0, color.G / 255.0, color.B / 255.0, color.A / 255.0);

	/// <summary>
	/// Converts a <see cref="UIColor"/> to a <see cref="Color"/>.
	/// </summary>
	/// <param name="color">The color.</param>
	public static implicit operator Color(UIColor color) => Color.FromArgb(ToByte(color.a), ToByte(color.r), ToByte(color.g), ToByte(color.b));

	#endregion

}
