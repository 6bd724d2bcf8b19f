using Avalonia;

namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides extension methods for <see cref="Rect"/>.
/// </summary>
public static class RectExtensions {

	/// <summary>
	/// Returns the rectangle with its position and size rounded to whole numbers.
	/// </summary>
	/// <param name="rect">The rectangle.</param>
	/// <param name="mode">How to round.</param>
	/// <returns>The rounded rectangle.</returns>
	public static Rect Round(this Rect rect, RoundMode mode = RoundMode.Normal)
		=> new(rect.X.Round(mode), rect.Y.Round(mode), rect.Width.Round(mode), rect.Height.Round(mode));

}
