using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// A panel for the <see cref="RibbonTabRowToolBar"/> class.
	/// </summary>
	public class RibbonTabRowToolBarPanel : Panel {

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

				// Add a horizontal spacer
				if (x > 0)
					x += 7d;

				// Arrange the child
				var area = new Rect(x, 0, child.DesiredSize.Width, finalSize.Height);
				child.Arrange(area);
				x += child.DesiredSize.Width;
			}

			return finalSize;
		}

		/// <summary>
		/// Measures the <see cref="Visual"/>.
		/// </summary>
		/// <param name="availableSize">The size available to the <see cref="Visual"/>.</param>
		/// <returns>A <see cref="Size"/> that represents the size required to fit the element.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			var totalWidth = 0d;
			var totalHeight = 0d;

			// Measure the children
			foreach (var child in this.Children) {
				if (!child.IsVisible)
					continue;

				// Always measure with an unlimited width
				child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

				// Add a horizontal spacer
				if (totalWidth > 0)
					totalWidth += 7d;

				totalWidth += child.DesiredSize.Width;
				totalHeight = Math.Max(totalHeight, child.DesiredSize.Height);
			}

			return new Size(totalWidth, totalHeight);
		}
	}
}
