namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a panel lays out the items of a ribbon group.
/// </summary>
public enum RibbonGroupPanelLayoutMode {
	/// <summary>The items are placed side by side in a single row.</summary>
	Stacking,

	/// <summary>The items are distributed over two rows.</summary>
	TwoRow,

	/// <summary>The items are distributed over three rows.</summary>
	ThreeRow
}
