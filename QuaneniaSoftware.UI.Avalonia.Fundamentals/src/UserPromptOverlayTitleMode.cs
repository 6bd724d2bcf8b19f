namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies when an overlay user prompt shows a title.
/// </summary>
public enum UserPromptOverlayTitleMode {

	/// <summary>The title is never shown.</summary>
	AlwaysHide,

	/// <summary>The title is always shown.</summary>
	AlwaysShow,

	/// <summary>The title is shown when the prompt has no header.</summary>
	ShowWhenNoHeader,

}
