namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the standard buttons of a user prompt; the values may be combined.
/// </summary>
[System.Flags]
public enum MessageBoxButtons {

	/// <summary>An OK button.</summary>
	OK = 0x1,

	/// <summary>A Yes button.</summary>
	Yes = 0x2,

	/// <summary>A No button.</summary>
	No = 0x4,

	/// <summary>An Abort button.</summary>
	Abort = 0x8,

	/// <summary>A Retry button.</summary>
	Retry = 0x10,

	/// <summary>An Ignore button.</summary>
	Ignore = 0x20,

	/// <summary>A Close button.</summary>
	Close = 0x40,

	/// <summary>A Cancel button.</summary>
	Cancel = 0x80,

	/// <summary>A Help button.</summary>
	Help = 0x100,

}
