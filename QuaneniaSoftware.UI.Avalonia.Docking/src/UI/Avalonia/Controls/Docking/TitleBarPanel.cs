/*
 * Lays out a title bar: every child after the first is right-aligned at its natural width in
 * reverse order, and the first child fills whatever width remains on the left.
 */
using System;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the panel of a title bar: the first child takes the space the others, placed at the far end, leave.
	/// </summary>
	public class TitleBarPanel : Panel
	{
		/// <inheritdoc/>
		protected override Size MeasureOverride(Size availableSize)
		{
			double width = 0, height = 0;
			foreach (var child in Children.Skip(1))
			{
				// Unbounded width lets each trailing child report its natural width.
				child.Measure(new Size(double.PositiveInfinity, availableSize.Height));
				width += child.DesiredSize.Width;
				height = Math.Max(height, child.DesiredSize.Height);
			}
			var first = Children.FirstOrDefault();
			if (first != null)
			{
				// The first child gets the leftover width, e.g. 300 available minus 80 for the
				// others leaves 220; clamped to 0 when the others overflow.
				first.Measure(new Size(Math.Max(0, availableSize.Width - width), availableSize.Height));
				width += first.DesiredSize.Width;
				height = Math.Max(height, first.DesiredSize.Height);
			}
			return new Size(width, height);
		}

		/// <inheritdoc/>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var right = finalSize.Width;
			foreach (var child in Children.Skip(1).Reverse())
			{
				// Hidden children take no width, so the remaining ones close the gap.
				var width = child.IsVisible ? child.DesiredSize.Width : 0;
				right -= width;
				child.Arrange(new Rect(Math.Max(0, right), 0, width, finalSize.Height));
			}
			Children.FirstOrDefault()?.Arrange(new Rect(0, 0, Math.Max(0, right), finalSize.Height));
			return finalSize;
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new TitleBarPanelAutomationPeer(this);
	}
}
