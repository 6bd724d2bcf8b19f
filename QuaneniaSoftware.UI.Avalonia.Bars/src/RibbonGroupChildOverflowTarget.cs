namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where the children of a ribbon group go when they overflow in the simplified layout.
/// </summary>
public enum RibbonGroupChildOverflowTarget {
	/// <summary>The children overflow into the overflow menu of the tab.</summary>
	Tab
}
