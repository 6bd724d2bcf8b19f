using Avalonia;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides extension methods that work in the coordinates of an <see cref="IOrientedElement"/>:
/// the extent runs along its orientation and the ascent across it.
/// </summary>
public static class OrientedElementExtensions {

	private static bool IsHorizontal(IOrientedElement element) => element.Orientation == Orientation.Horizontal;

	/// <summary>
	/// Creates a rectangle from offsets and lengths along and across the orientation.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="extentOffset">The offset along the orientation.</param>
	/// <param name="ascentOffset">The offset across the orientation.</param>
	/// <param name="extent">The length along the orientation.</param>
	/// <param name="ascent">The length across the orientation.</param>
	/// <returns>The rectangle.</returns>
	public static Rect CreateRect(this IOrientedElement element, double extentOffset, double ascentOffset, double extent, double ascent)
		=> IsHorizontal(element) ? new Rect(extentOffset, ascentOffset, extent, ascent) : new Rect(ascentOffset, extentOffset, ascent, extent);

	/// <summary>
	/// Creates a size from lengths along and across the orientation.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="extent">The length along the orientation.</param>
	/// <param name="ascent">The length across the orientation.</param>
	/// <returns>The size.</returns>
	public static Size CreateSize(this IOrientedElement element, double extent, double ascent)
		=> IsHorizontal(element) ? new Size(extent, ascent) : new Size(ascent, extent);

	/// <summary>
	/// Returns the one of two values that goes with the orientation.
	/// </summary>
	/// <typeparam name="T">The type of the values.</typeparam>
	/// <param name="element">The element.</param>
	/// <param name="horizontalValue">The value for the horizontal orientation.</param>
	/// <param name="verticalValue">The value for the vertical orientation.</param>
	/// <returns>The value for the orientation of the element.</returns>
	public static T GetOrientedValue<T>(this IOrientedElement element, T horizontalValue, T verticalValue)
		=> IsHorizontal(element) ? horizontalValue : verticalValue;

	/// <summary>
	/// Returns the length of the size across the orientation.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="size">The size.</param>
	/// <returns>The length across the orientation.</returns>
	public static double GetSizeAscent(this IOrientedElement element, Size size) => IsHorizontal(element) ? size.Height : size.Width;

	/// <summary>
	/// Returns the length of the size along the orientation.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="size">The size.</param>
	/// <returns>The length along the orientation.</returns>
	public static double GetSizeExtent(this IOrientedElement element, Size size) => IsHorizontal(element) ? size.Width : size.Height;

	/// <summary>
	/// Returns the length of the rectangle along the orientation.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="rect">The rectangle.</param>
	/// <returns>The length along the orientation.</returns>
	public static double GetSizeExtent(this IOrientedElement element, Rect rect) => GetSizeExtent(element, rect.Size);

}
