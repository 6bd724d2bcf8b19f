using Avalonia.Data;
using Avalonia.Data.Converters;
using System;
using System.Globalization;
using System.IO;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="IValueConverter"/> that converts a <see cref="Uri"/> to a display file location that depends on the value of the conversion parameter.
/// </summary>
public class RecentDocumentDisplayLocationConverter : IValueConverter {
	/// <summary>
	/// Converts a value.
	/// </summary>
	/// <param name="value">The value produced by the binding source.</param>
	/// <param name="targetType">The type of the binding target property.</param>
	/// <param name="parameter">The converter parameter to use.</param>
	/// <param name="culture">The culture to use in the converter.</param>
	/// <returns>
	/// A converted value.
	/// </returns>
	public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture) {
		if (value is Uri fileUri) {
			try {
				if ((fileUri.IsAbsoluteUri) && ((fileUri.Scheme ?? string.Empty).Equals("file", StringComparison.OrdinalIgnoreCase))) {
					var localFilePath = fileUri.LocalPath;
					return true.Equals(System.Convert.ToBoolean(parameter))
						? localFilePath
						: (Path.GetDirectoryName(localFilePath) is ({ Length: > 0 } fileDirectoryPath) ? fileDirectoryPath : localFilePath);
				}
			}
			catch { }

			// Otherwise, provide default display
			return fileUri.ToString();
		}

		return string.Empty;
	}

	/// <summary>
	/// Converts a value.
	/// </summary>
	/// <param name="value">The value that is produced by the binding target.</param>
	/// <param name="targetType">The type to convert to.</param>
	/// <param name="parameter">The converter parameter to use.</param>
	/// <param name="culture">The culture to use in the converter.</param>
	/// <returns>
	/// A converted value.If the method returns null, the valid null value is used.
	/// </returns>
	public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture) => new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
}
