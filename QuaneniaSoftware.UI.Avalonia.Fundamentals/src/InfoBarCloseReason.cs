namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies why an <see cref="InfoBar"/> closes.
/// </summary>
public enum InfoBarCloseReason {

	/// <summary>It was closed by code.</summary>
	Programmatic,

	/// <summary>The close button was clicked.</summary>
	CloseButton,

}
