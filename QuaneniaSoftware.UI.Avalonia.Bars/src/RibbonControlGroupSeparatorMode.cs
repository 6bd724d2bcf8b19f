namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies when a separator is drawn between a control group and its neighbours.
/// </summary>
public enum RibbonControlGroupSeparatorMode {
	/// <summary>No separator unless the neighbour asks for one.</summary>
	Default,

	/// <summary>A separator is always drawn.</summary>
	Always,

	/// <summary>A separator is never drawn.</summary>
	Never,

	/// <summary>A separator is drawn in a stacking layout when the neighbour has the same variant size.</summary>
	StackingNeighborSameVariantSize,

	/// <summary>A separator is drawn in a stacking layout when the neighbour has a different variant size.</summary>
	StackingNeighborDifferentVariantSize,

	/// <summary>A separator is drawn in a multi-row layout of two rows only.</summary>
	MultiRowTwoRowOnly,

	/// <summary>A separator is drawn in a multi-row layout of three rows only.</summary>
	MultiRowThreeRowOnly
}
