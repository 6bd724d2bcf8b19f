using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Layout;
using System;
using System.Globalization;

namespace QuaneniaSoftware.Internal {
	/// <summary>
	/// Converts a dock position to an orientation, which is inverted if it's flipped.
	/// </summary>
	internal sealed class DockOrientationConverter : IValueConverter {
		/// <summary>
		/// Defaults to false, and is shared by every binding using this converter instance.
		/// </summary>
		private bool flipped;

		/// <inheritdoc />
		public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture) {
			Dock? dock;
			// Null or non-Dock values return an error notification to the binding instead of
			// throwing.
			if (value is Dock typedDock)
				dock = typedDock;
			else
				return new BindingNotification(new ArgumentException("Value must be of type Dock.", "value"), BindingErrorType.Error);

			// Left and Right map to Horizontal; every other dock value, Top or Bottom, maps to
			// Vertical.
			var orientation = ((dock == Dock.Left) || (dock == Dock.Right)) ? Orientation.Horizontal : Orientation.Vertical;
			// When flipped, the result is inverted, so Dock.Left yields Vertical instead of
			// Horizontal.
			return this.IsOrientationSwapped() ? (orientation == Orientation.Horizontal ? Orientation.Vertical : Orientation.Horizontal) : orientation;
		}

		/// <inheritdoc />
		public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? cultureInfo) => new BindingNotification(new NotImplementedException(), BindingErrorType.Error);

		/// <summary>
		/// Gets a value indicating if the orientation is flipped.
		/// </summary>
		/// <returns><c>true</c> if the orientation is flipped; otherwise, <c>false</c>.</returns>
		public bool IsOrientationSwapped() => this.flipped;

		/// <summary>
		/// Sets a value indicating if the orientation is flipped.
		/// </summary>
		/// <param name="value">Whether the orientation is flipped.</param>
		public void SetOrientationSwapped(bool value) => this.flipped = value;
	}
}
