namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where a backstage header item is placed.
/// </summary>
public enum RibbonBackstageHeaderAlignment {
	/// <summary>At the top of the header list.</summary>
	Top,

	/// <summary>At the bottom of the header list.</summary>
	Bottom
}
