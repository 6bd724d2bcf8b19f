namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the kind of message a ribbon footer shows.
/// </summary>
public enum RibbonFooterKind {
	/// <summary>A default message.</summary>
	Default,

	/// <summary>A warning.</summary>
	Warning
}
