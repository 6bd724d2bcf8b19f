namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the layout of a ribbon.
/// </summary>
public enum RibbonLayoutMode {
	/// <summary>The classic layout: groups of large, medium and small items on a tall ribbon.</summary>
	Classic,

	/// <summary>The simplified layout: a single row of items.</summary>
	Simplified
}
