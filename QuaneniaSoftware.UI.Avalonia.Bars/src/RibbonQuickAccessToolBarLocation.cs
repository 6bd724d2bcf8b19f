namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where the quick access toolbar is shown.
/// </summary>
public enum RibbonQuickAccessToolBarLocation {
	/// <summary>Above the ribbon.</summary>
	Above,

	/// <summary>Below the ribbon.</summary>
	Below
}
