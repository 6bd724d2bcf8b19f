namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides extension methods for <see cref="int"/>.
/// </summary>
public static class Int32Extensions {

	/// <summary>
	/// Returns whether the value is even.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns><see langword="true"/> if the value is even; otherwise, <see langword="false"/>.</returns>
	public static bool IsEven(this int value) => (value % 2) == 0;

	/// <summary>
	/// Returns whether the value is greater than zero.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns><see langword="true"/> if the value is greater than zero; otherwise, <see langword="false"/>.</returns>
	public static bool IsPositive(this int value) => value > 0;

}
