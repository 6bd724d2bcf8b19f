using System;

namespace QuaneniaSoftware.UI.Avalonia;

/// <summary>
/// Specifies the sides of a rectangle.
/// </summary>
[Flags]
public enum Sides {

	/// <summary>No side.</summary>
	None = 0,

	/// <summary>The left side.</summary>
	Left = 0x1,

	/// <summary>The top side.</summary>
	Top = 0x2,

	/// <summary>The right side.</summary>
	Right = 0x4,

	/// <summary>The bottom side.</summary>
	Bottom = 0x8,

	/// <summary>All sides.</summary>
	All = Left | Top | Right | Bottom,

}
