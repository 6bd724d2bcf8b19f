/*
 * Rotates a Thickness written for a top-placed tab strip so its sides suit a bottom, left or right
 * placement, for one-way bindings.
 */
namespace QuaneniaSoftware.Internal;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using System;
using System.Globalization;

/// <summary>
/// Converts a <see cref="Thickness"/> designed for top-based placements to the specified tab strip placement.
/// </summary>
internal sealed class TabStripThicknessConverter : IValueConverter {
	public Dock TabStripPlacement { get; set; }

	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		// Any value that is not a Thickness, null included, gets an error notification rather than
		// an exception.
		if (value is not Thickness thickness) return new BindingNotification(new ArgumentException("Value is not a Thickness.", nameof(value)), BindingErrorType.Error);
		// Example: (1,2,3,4) as left, top, right, bottom becomes (3,4,1,2) for Bottom, (2,3,4,1)
		// for Left and (4,1,2,3) for Right. Top and any other placement return it unchanged.
		return TabStripPlacement switch {
			Dock.Bottom => new Thickness(thickness.Right, thickness.Bottom, thickness.Left, thickness.Top),
			Dock.Left => new Thickness(thickness.Top, thickness.Right, thickness.Bottom, thickness.Left),
			Dock.Right => new Thickness(thickness.Bottom, thickness.Left, thickness.Top, thickness.Right),
			_ => thickness,
		};
	}

	/// <summary>
	/// Converting back is not supported and always reports an error notification.
	/// </summary>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		=> new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
}
