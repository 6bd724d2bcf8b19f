using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Provides extension methods that convert colors into <see cref="UIColor"/>.
/// </summary>
public static class UIColorExtensions {

	/// <summary>
	/// Converts the color into a <see cref="UIColor"/>.
	/// </summary>
	/// <param name="color">The color.</param>
	/// <returns>The <see cref="UIColor"/>.</returns>
	public static UIColor ToUIColor(this Color color) => color;

}
