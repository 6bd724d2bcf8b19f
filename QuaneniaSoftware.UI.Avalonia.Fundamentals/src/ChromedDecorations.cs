namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the window decorations that are drawn by the control instead of the system.
/// </summary>
public enum ChromedDecorations {

	/// <summary>The system draws all decorations.</summary>
	None,

	/// <summary>A title bar is drawn by the control.</summary>
	TitleBarOnly,

	/// <summary>A title bar is drawn by the control where it is supported.</summary>
	TitleBarOnlyPreferred,

	/// <summary>The title bar and window frame are drawn by the control.</summary>
	Full,

}
