using System;
using System.Globalization;
using Avalonia.Data.Converters;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Converters;

/// <summary>
/// Converts a <see cref="global::Avalonia.Thickness"/> into one that keeps only the sides in <see cref="Filter"/>; the other sides come from <see cref="BaseThickness"/>.
/// </summary>
public class ThicknessConverter : IValueConverter {

	#region Properties

	/// <summary>
	/// Gets or sets the thickness whose sides are used where the filter does not keep the converted value's.
	/// </summary>
	public global::Avalonia.Thickness BaseThickness { get; set; }

	/// <summary>
	/// Gets or sets the sides of the converted value that are kept.
	/// </summary>
	public Sides Filter { get; set; } = Sides.All;

	#endregion

	#region Methods

	/// <inheritdoc/>
	public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture) {
		if (value is not global::Avalonia.Thickness thickness)
			return value;

		var filter = Filter;
		var b = BaseThickness;
		return new global::Avalonia.Thickness(
			filter.HasFlag(Sides.Left) ? thickness.Left : b.Left,
			filter.HasFlag(Sides.Top) ? thickness.Top : b.Top,
			filter.HasFlag(Sides.Right) ? thickness.Right : b.Right,
			filter.HasFlag(Sides.Bottom) ? thickness.Bottom : b.Bottom);
	}

	/// <inheritdoc/>
	public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => throw new NotSupportedException();

	#endregion

}
