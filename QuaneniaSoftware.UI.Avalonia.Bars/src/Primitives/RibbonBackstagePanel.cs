using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;
using System;
using System.Linq;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a panel that displays the main <see cref="RibbonBackstage"/> content.
/// </summary>
[ToolboxItem(false)]
public class RibbonBackstagePanel : Panel {
	internal RibbonBackstage? Owner => this.TemplatedParent as RibbonBackstage;

	/// <summary>
	/// When implemented in a derived class, returns class <see cref="Size"/> when arranging its child elements.
	/// </summary>
	/// <param name="finalSize">The final area within the parent that this element should use to arrange itself and its children.</param>
	/// <returns>
	/// A <see cref="Size"/> that represents the arranged size of this element and its child elements.
	/// </returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var topOffset = default(double);
		var bottomOffset = finalSize.Height;
		var backstageCloseButtonOffset = 16d;

		foreach (var child in this.Children.Where(c => (c.IsVisible))) {
			if (RibbonBackstage.GetHeaderAlignment(child) == RibbonBackstageHeaderAlignment.Bottom) {
				backstageCloseButtonOffset += child.DesiredSize.Height;
			}
			else {
				child.Arrange(new Rect(0d, topOffset, finalSize.Width, child.DesiredSize.Height));
				topOffset += child.DesiredSize.Height;
			}
		}
		bottomOffset -= backstageCloseButtonOffset;
		
		foreach (var child in this.Children.Where(c => (c.IsVisible))) {
			if (RibbonBackstage.GetHeaderAlignment(child) == RibbonBackstageHeaderAlignment.Bottom) {
				child.Arrange(new Rect(0d, bottomOffset, finalSize.Width, child.DesiredSize.Height));
				bottomOffset += child.DesiredSize.Height;
			}
		}

		// Update the child extent of an ancestor scrollable overflow presenter
		var scrollableOverflowPresenter = global::Avalonia.VisualTree.VisualExtensions.FindAncestorOfType<ScrollableOverflowPresenter>(this, false);
		
		if (scrollableOverflowPresenter != null) {
			scrollableOverflowPresenter.ChildExtent = topOffset + backstageCloseButtonOffset;
		}

		return finalSize;
	}

	/// <summary>
	/// Measures the size in layout required by child elements and determines a size for the <see cref="Panel"/>-derived object.
	/// </summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>
	/// The desired size of this element in layout.
	/// </returns>
	protected override Size MeasureOverride(Size availableSize) {
		var totalHeight = 16d;
		var finalWidth = 0d;

		var maxWidth = Math.Min(availableSize.Width, this.Owner?.MaxHeaderWidth ?? double.PositiveInfinity);
		var childAvailableSize = new Size(maxWidth, double.PositiveInfinity);

		foreach (var child in this.Children.Where(c => (c.IsVisible))) {
			child.Measure(childAvailableSize);
			totalHeight += child.DesiredSize.Height;
			finalWidth = Math.Max(finalWidth, child.DesiredSize.Width);
		}

		if (!double.IsPositiveInfinity(availableSize.Height)) {
			totalHeight = Math.Max(totalHeight, availableSize.Height);
		}

		return new Size(finalWidth, totalHeight);
	}
}
