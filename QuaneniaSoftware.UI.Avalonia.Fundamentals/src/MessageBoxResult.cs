namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies which button the user clicked to dismiss a user prompt.
/// </summary>
public enum MessageBoxResult {

	/// <summary>No result.</summary>
	None = 0,

	/// <summary>The OK button.</summary>
	OK,

	/// <summary>The Cancel button.</summary>
	Cancel,

	/// <summary>The Abort button.</summary>
	Abort,

	/// <summary>The Retry button.</summary>
	Retry,

	/// <summary>The Ignore button.</summary>
	Ignore,

	/// <summary>The Yes button.</summary>
	Yes,

	/// <summary>The No button.</summary>
	No,

	/// <summary>The Close button.</summary>
	Close,

	/// <summary>The Help button.</summary>
	Help,

	/// <summary>A custom button.</summary>
	CustomButton,

}
