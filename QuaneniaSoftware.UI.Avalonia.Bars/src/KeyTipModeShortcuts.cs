namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the keys that start the key tip mode.
/// </summary>
[System.Flags]
public enum KeyTipModeShortcuts {
	/// <summary>No key.</summary>
	None = 0,

	/// <summary>The left Alt key.</summary>
	LeftAlt = 1,

	/// <summary>The right Alt key.</summary>
	RightAlt = 2,

	/// <summary>The F10 key.</summary>
	F10 = 4,

	/// <summary>All of the keys.</summary>
	All = LeftAlt | RightAlt | F10
}
