namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using global::Avalonia;
using global::Avalonia.Data;
using global::Avalonia.Data.Converters;
using System;
using System.Globalization;

/// <summary>
/// Truncates a string if it is too long but leaves the first N chars and last M chars.
/// </summary>
public class TitleConverter : IValueConverter {
	private string patch = "...";
	private int prefix = 20;
	private int suffix = 15;

	/// <summary>
	/// Gets the <see cref="String"/> that will be used to patch truncated text.
	/// </summary>
	public string Patch => this.patch;

	/// <summary>
	/// Gets the length of the prefix.
	/// </summary>
	public int Prefix => this.prefix;

	/// <summary>
	/// Gets the length of the suffix.
	/// </summary>
	public int Suffix => this.suffix;

	/// <summary>
	/// Converts a value.
	/// </summary>
	/// <param name="value">The value produced by the binding source.</param>
	/// <param name="targetType">The type of the binding target property.</param>
	/// <param name="parameter">The converter parameter to use.</param>
	/// <param name="culture">The culture to use in the converter.</param>
	/// <returns>
	/// A converted value. If the method returns null, the valid null value is used.
	/// </returns>
	public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
		// Only strings longer than Prefix + Suffix (35) are shortened. A 50-char title keeps its
		// first 20 and last 15 chars, joined by "...", for 38 chars.
		var maxLength = this.Prefix + this.Suffix;
		// Non-string values, including null, come out as null.
		var text = value as string;
		// The length test keeps both ranges in bounds and keeps the kept start and end from
		// overlapping.
		if (text is not null && text.Length > maxLength)
			text = text[..this.Prefix] + this.Patch + text[(text.Length - this.Suffix)..];

		return text;
	}

	/// <summary>
	/// Converts a value.
	/// </summary>
	/// <param name="value">The value that is produced by the binding target.</param>
	/// <param name="targetType">The type to convert to.</param>
	/// <param name="parameter">The converter parameter to use.</param>
	/// <param name="culture">The culture to use in the converter.</param>
	/// <returns>
	/// A converted value. If the method returns null, the valid null value is used.
	/// A return value of <see cref="BindingOperations.DoNothing"/> indicates that the
	/// binding does not produce a value.
	/// </returns>
	public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		=> new BindingNotification(new NotImplementedException(), BindingErrorType.Error);
}
