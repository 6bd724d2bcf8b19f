namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies the size variant in which a bar item is displayed; the values are ordered from the smallest to the largest.
/// </summary>
public enum VariantSize {
	/// <summary>The item is collapsed: hidden, or (for a ribbon group) shown as a single button that opens its content in a popup.</summary>
	Collapsed,

	/// <summary>The item is small, typically an icon without a label.</summary>
	Small,

	/// <summary>The item is medium, typically an icon with a label beside it.</summary>
	Medium,

	/// <summary>The item is large, typically a large icon with a label below it.</summary>
	Large
}
