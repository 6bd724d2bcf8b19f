namespace QuaneniaSoftware;

/// <summary>
/// Specifies how a <see cref="double"/> is rounded to a whole number.
/// </summary>
public enum RoundMode {

	/// <summary>To the nearest whole number; a midpoint goes to the even number.</summary>
	Normal,

	/// <summary>To the nearest whole number; a midpoint goes away from zero.</summary>
	Round,

	/// <summary>Up to the next whole number.</summary>
	Ceiling,

	/// <summary>Up to the next whole number, ignoring excess below the precision of a display (1/1000 of a unit).</summary>
	CeilingToDisplay,

}
