/*
 * Places MDI window controls at their own Left and Top positions, while maximized windows fill the
 * panel. Measuring gives each child unlimited space and reports the far edge of the non-maximized
 * windows. Arranging returns at least the final size, enlarged to the right or bottom edge of any
 * window that extends beyond it.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Layout;
using System;
using System.Linq;

/// <summary>
/// Represents a panel used to layout controls.
/// </summary>
public class StandardMdiPanel : Panel {

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {

		var maxWidth = finalSize.Width;
		var maxHeight = finalSize.Height;
		
		// Only StandardMdiWindowControl children are arranged here.
		foreach (var container in Children.OfType<StandardMdiWindowControl>()) {
			if (container.WindowState == WindowState.Maximized) {
				// A maximized window covers the whole final size and does not enlarge the returned
				// size.
				container.Arrange(new Rect(finalSize));
				continue;
			}
			container.Arrange(new Rect(new Point(container.Left, container.Top), container.DesiredSize));
			
			// For example, with a final width of 800, a window at Left 700 with a desired width of
			// 300 widens the result to 1000.
			maxWidth = Math.Max(maxWidth, container.Left + container.DesiredSize.Width);
			maxHeight = Math.Max(maxHeight, container.Top + container.DesiredSize.Height);
		}
		
		return new Size(
			maxWidth,
			maxHeight
		);
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {

		var largestWidth = 0.0;
		var largestHeight = 0.0;

		foreach (var container in Children) {
			if (container != null) {
				// Unlimited space lets each window report its natural size regardless of the
				// panel's size.
				container.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				
				if (container is StandardMdiWindowControl ctn) {
					if (ctn.WindowState != WindowState.Maximized) {
						largestWidth = Math.Max(largestWidth, ctn.Left + ctn.DesiredSize.Width);
						largestHeight = Math.Max(largestHeight, ctn.Top + ctn.DesiredSize.Height);
					}
				}
			}
		}
		
		return new Size(
			largestWidth,
			largestHeight
		);
	}
}
