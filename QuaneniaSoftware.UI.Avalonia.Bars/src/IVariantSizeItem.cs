namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of an item that can be displayed in several variant sizes.
/// </summary>
public interface IVariantSizeItem {
	/// <summary>
	/// Returns whether the item supports the specified variant size in the specified container.
	/// </summary>
	/// <param name="container">The container that lays out the item, or <see langword="null"/> if there is none.</param>
	/// <param name="variantSize">The variant size to check.</param>
	/// <returns><see langword="true"/> if the variant size is supported; otherwise, <see langword="false"/>.</returns>
	bool IsVariantSizeSupported(IVariantSizeItemContainer? container, VariantSize variantSize);

	/// <summary>
	/// Sets the variant size in which the item is displayed.
	/// </summary>
	VariantSize VariantSize { set; }
}
