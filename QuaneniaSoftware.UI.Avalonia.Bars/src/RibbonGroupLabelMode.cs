namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how the labels of ribbon groups are shown.
/// </summary>
public enum RibbonGroupLabelMode {
	/// <summary>The labels are shown as the ribbon layout mode shows them.</summary>
	Default
}
