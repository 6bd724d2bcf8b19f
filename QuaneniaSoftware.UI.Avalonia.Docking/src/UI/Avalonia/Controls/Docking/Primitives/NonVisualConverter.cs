using Avalonia;
using Avalonia.Data;
using Avalonia.Data.Converters;
using System;
using System.Globalization;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives {
	/// <summary>
	/// Converts when the specified value is no a <see cref="Visual"/>.
	/// </summary>
	public sealed class NonVisualConverter : IValueConverter {
		/// <inheritdoc />
		public object? Convert(object? value, Type targetType, object? parameter, CultureInfo? culture) => value is Visual ? null : value;

		/// <inheritdoc />
		public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo? culture) => new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
	}
}
