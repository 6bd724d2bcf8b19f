namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies whether the quick access toolbar is shown.
/// </summary>
public enum RibbonQuickAccessToolBarMode {
	/// <summary>There is no quick access toolbar.</summary>
	None,

	/// <summary>The quick access toolbar is shown.</summary>
	Visible
}
