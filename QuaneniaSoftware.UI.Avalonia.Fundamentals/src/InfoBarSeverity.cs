namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the severity of an <see cref="InfoBar"/>.
/// </summary>
public enum InfoBarSeverity {

	/// <summary>Information.</summary>
	Information,

	/// <summary>Success.</summary>
	Success,

	/// <summary>A warning.</summary>
	Warning,

	/// <summary>An error.</summary>
	Error,

}
