using System;

namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides extension methods for <see cref="double"/>.
/// </summary>
public static class DoubleExtensions {

	/// <summary>
	/// Returns the value, or zero if it is negative.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns>The value clamped to zero or more.</returns>
	public static double ClampToNonnegative(this double value) => (value < 0) ? 0 : value;

	/// <summary>
	/// Returns whether the value is zero or more (and no NaN).
	/// </summary>
	/// <param name="value">The value.</param>
	/// <returns><see langword="true"/> if the value is zero or more; otherwise, <see langword="false"/>.</returns>
	public static bool IsNonnegative(this double value) => value >= 0;

	/// <summary>
	/// Rounds the value to a whole number.
	/// </summary>
	/// <param name="value">The value.</param>
	/// <param name="mode">How to round.</param>
	/// <returns>The rounded value.</returns>
	public static double Round(this double value, RoundMode mode = RoundMode.Normal) => mode switch {
		RoundMode.Round => Math.Round(value, MidpointRounding.AwayFromZero),
		RoundMode.Ceiling => Math.Ceiling(value),
		RoundMode.CeilingToDisplay => Math.Ceiling(Math.Round(value, 3)),
		_ => Math.Round(value, MidpointRounding.ToEven),
	};

}
