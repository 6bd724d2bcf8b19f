using System;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// A panel for the <see cref="RibbonTabItem"/> class.
	/// </summary>
	[ToolboxItem(false)]
	public class RibbonTabItemPanel : AnimatedPanelBase {

		private RibbonTabItem OwningRibbonTabItem => this.TemplatedParent as RibbonTabItem;

		/// <summary>
		/// Arranges children of the <see cref="Visual"/> based on a specified <see cref="Rect"/>.
		/// </summary>
		/// <param name="finalSize">The rectangle the parent should use to arrange its children.</param>
		/// <returns>A <see cref="Size"/> that represents the size required to fit the element.</returns>
		protected override Size ArrangeOverride(Size finalSize) {
			var x = 0d;
			foreach (var child in this.Children) {

				// Skip collapsed elements
				if (!child.IsVisible)
					continue;

				// Arrange the child
				this.ArrangeChildWithAnimation(child, new Rect(x, 0, child.DesiredSize.Width, finalSize.Height), false);
				x += child.DesiredSize.Width;
			}

			var scrollableOverflowPresenter = this.FindAncestorOfType<ScrollableOverflowPresenter>();
			if (scrollableOverflowPresenter != null)
				scrollableOverflowPresenter.ChildExtent = x;

			return finalSize;
		}

		/// <summary>
		/// Measures the <see cref="Visual"/>.
		/// </summary>
		/// <param name="availableSize">The size available to the <see cref="Visual"/>.</param>
		/// <returns>A <see cref="Size"/> that represents the size required to fit the element.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			Size result = default(Size);
			var lastIsOverflowButtonVisible = this.OwningRibbonTabItem?.IsOverflowButtonVisible;

			// This loop allows the overflow button to be included in the measurements if
			// it is being levied against the overall panel
			for (int i = 0; i < 2; i++) {

				// Measure the children
				if ((this.IsLoaded) && (this.OwningRibbonTabItem is IVariantSizeItemContainer variantSizeItemContainer))
					result = variantSizeItemContainer.ApplyVariantSizing(availableSize);
				else
					result = base.MeasureOverride(availableSize);

				if (i > 0)
					break;

				// If the overflow button is not included in this item, measure it and 
				//   subtract it's size from the available size
				if (
					(this.OwningRibbonTabItem?.IsOverflowButtonVisible == lastIsOverflowButtonVisible)
					|| (!(this.OwningRibbonTabItem?.OverflowButton is RibbonTabItemOverflowButton overflowButton))
				)
					break;

				// Measure the button
				overflowButton.Measure(new Size(double.PositiveInfinity, availableSize.Height));

				// If the button is overlayed, adjust the size and re-check measurements
				if (lastIsOverflowButtonVisible == true)
					availableSize = new Size(availableSize.Width + overflowButton.DesiredSize.Width, availableSize.Height);
				else
					availableSize = new Size(Math.Max(0, availableSize.Width - overflowButton.DesiredSize.Width), availableSize.Height);
			}

			return result;
		}
		
		/// <summary>Invoked when an unhandled <see cref="E:Avalonia.Interactivity.RoutedEvent" /> reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.</summary>
		/// <param name="e">The <see cref="T:Avalonia.Interactivity.RoutedEventArgs" /> that contains the event data.</param>
		protected override void OnLoaded(RoutedEventArgs e) {
			base.OnLoaded(e);
			this.InvalidateMeasure();
		}
	}
}
