using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// A panel for the <see cref="StandaloneToolBar"/> class.
	/// </summary>
	public class StandaloneToolBarPanel : OverflowingItemsControlPanel {

		/// <summary>
		/// Applies a variant size to the specified element.
		/// </summary>
		/// <param name="childElement">The child element to apply the variant size to.</param>
		protected override void ApplyVariantSize(Control childElement) {
			if (this.ItemsControl is IVariantSizeItemContainer variantSizeItemContainer) {
				if (childElement is IVariantSizeItem variantSizeItem) {

					// Use Medium if supported
					if (variantSizeItem.IsVariantSizeSupported(variantSizeItemContainer, VariantSize.Medium))
						variantSizeItem.VariantSize = VariantSize.Medium;

					// Use Small if supported
					else
						variantSizeItem.VariantSize = VariantSize.Small;
				}
			}
		}
	}
}
