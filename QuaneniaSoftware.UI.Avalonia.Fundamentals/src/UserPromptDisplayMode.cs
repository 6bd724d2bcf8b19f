namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies how a user prompt is displayed.
/// </summary>
public enum UserPromptDisplayMode {

	/// <summary>In a dialog window; fails where dialogs are not supported.</summary>
	Dialog,

	/// <summary>In a dialog window where dialogs are supported, else as an overlay.</summary>
	DialogPreferred,

	/// <summary>As an overlay over the content of the owner.</summary>
	Overlay,

}
