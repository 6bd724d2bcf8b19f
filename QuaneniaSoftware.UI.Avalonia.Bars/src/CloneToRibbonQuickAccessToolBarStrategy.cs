namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how an item is cloned when it is added to the quick access toolbar.
/// </summary>
public enum CloneToRibbonQuickAccessToolBarStrategy {
	/// <summary>The item clones itself.</summary>
	Self
}
