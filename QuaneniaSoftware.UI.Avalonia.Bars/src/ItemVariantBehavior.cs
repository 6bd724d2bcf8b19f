namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies which variant sizes an item may take.
/// </summary>
public enum ItemVariantBehavior {
	/// <summary>All variant sizes are allowed.</summary>
	All,

	/// <summary>Only the large variant is allowed.</summary>
	AlwaysLarge,

	/// <summary>Only the medium variant is allowed.</summary>
	AlwaysMedium,

	/// <summary>Only the small variant is allowed.</summary>
	AlwaysSmall,

	/// <summary>All variants but the large one are allowed.</summary>
	NeverLarge,

	/// <summary>All variants but the medium one are allowed.</summary>
	NeverMedium,

	/// <summary>All variants but the small one are allowed.</summary>
	NeverSmall
}
