using System;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// A panel for the <see cref="TaskTabControl"/> class.
	/// </summary>
	public class TaskTabControlPanel : Panel {

		private double ChildSpacing {
			get {
				return LayoutSettings.Instance.ScaleDouble(0.75);
			}
		}

		/// <summary>
		/// Arranges children of the <see cref="Visual"/> based on a specified <see cref="Rect"/>.
		/// </summary>
		/// <param name="finalSize">The rectangle the parent should use to arrange its children.</param>
		/// <returns>A <see cref="Size"/> that represents the size required to fit the element.</returns>
		protected override Size ArrangeOverride(Size finalSize) {

			var y = 0.0;
			foreach (var child in this.Children) {
				if (!child.IsVisible)
					continue;

				// Add a spacer
				if (y > 0)
					y += this.ChildSpacing;

				// Arrange the child
				var childRect = new Rect(0, y, finalSize.Width, child.DesiredSize.Height);
				child.Arrange(childRect);
				y += child.DesiredSize.Height;
			}

			return finalSize;
		}

		/// <summary>
		/// Measures the <see cref="Visual"/>.
		/// </summary>
		/// <param name="availableSize">The size available to the <see cref="Visual"/>.</param>
		/// <returns>A <see cref="Size"/> that represents the size required to fit the element.</returns>
		protected override Size MeasureOverride(Size availableSize) {
			double totalHeight = 0;
			var totalWidth = 0d;

			// Measure the children
			foreach (var child in this.Children) {
				if (!child.IsVisible)
					continue;

                // Always measure with an unlimited width
                child.Measure(new Size(availableSize.Width, double.PositiveInfinity));

				// Add a spacer
				if (totalHeight > 0)
					totalHeight += this.ChildSpacing;

				totalHeight += child.DesiredSize.Height;
                totalWidth = Math.Max(totalWidth, child.DesiredSize.Width);
            }

            return new Size(totalWidth, totalHeight);
        }
    }
}
