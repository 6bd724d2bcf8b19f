/*
 * Lays out the visible children in one horizontal row, with ItemSpacing between neighbours. A
 * leading or trailing Separator is measured at zero width, so it takes no room. Measuring adds up
 * the row's total width and passes it to the nearest ScrollableOverflowPresenter ancestor.
 * Arranging places each child by its DesiredSize, so it relies on the measure pass having run
 * first.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.VisualTree;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a panel that arranges overflowing items in a horizontal row.
/// </summary>
public class OverflowingItemsControlOverflowPanel : Panel, IOrientedElement
{
	#region Properties

	/// <summary>
	/// Identifies the <see cref="ItemSpacing"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> ItemSpacingProperty =
			AvaloniaProperty.Register<OverflowingItemsControlOverflowPanel, double>(nameof(ItemSpacing), defaultValue: 0.0);
	
	/// <summary>
	/// Gets or sets the spacing between items.
	/// </summary>
	public double ItemSpacing
	{
		get
		{
			return this.GetValue(ItemSpacingProperty);
		}

		set
		{
			this.SetValue(ItemSpacingProperty, value, BindingPriority.LocalValue);
		}
	}

	/// <summary>
	/// Fixed to horizontal, so the extent below runs along the row and the ascent runs across it.
	/// </summary>
	Orientation IOrientedElement.Orientation
		=> Orientation.Horizontal;

	#endregion

	#region Methods

	protected override Size ArrangeOverride(Size finalSize)
	{
		double arrangeOffset = 0.0;
		int childCounter = 0;
		foreach (Control child in base.Children)
		{
			if (child.IsVisible)
			{
				// Spacing goes before every visible child except the first.
				if (childCounter++ > 0)
				{
					arrangeOffset += ItemSpacing;
				}

				Rect arrangeRect = OrientedElementExtensions.CreateRect(
					this,
					arrangeOffset,
					0.0,
					this.GetSizeExtent(child.DesiredSize),
					this.GetSizeAscent(finalSize));
				child.Arrange(arrangeRect);
				// The offset advances by the desired width, so a separator measured at zero width
				// takes no room, though the spacing before it is still added.
				arrangeOffset += this.GetSizeExtent(child.DesiredSize);
			}
		}

		return finalSize;
	}

	protected override Size MeasureOverride(Size availableSize)
	{
		double measureExtent = 0.0;
		double measureAscent = 0.0;
		int childCounter = 0;
		Control lastVisibleChild = null;
		foreach (Control child in base.Children)
		{
			if (child.IsVisible)
			{
				// The counter also counts a leading separator, so the child after it still gets
				// spacing added before it.
				if (childCounter++ > 0)
				{
					measureExtent += ItemSpacing;
				}
				else if (child is Separator)
				{
					child.Measure(OrientedElementExtensions.CreateSize(
						this,
						0.0,
						this.GetSizeAscent(availableSize)));
					// A leading separator adds nothing to the extent or ascent and never becomes
					// lastVisibleChild.
					continue;
				}

				child.Measure(OrientedElementExtensions.CreateSize(
				           this,
				           double.PositiveInfinity,
				           this.GetSizeAscent(availableSize)));

				measureExtent += this.GetSizeExtent(child.DesiredSize);
				measureAscent = Math.Max(measureAscent, this.GetSizeAscent(child.DesiredSize));
				lastVisibleChild = child;
			}
		}

		if (lastVisibleChild is Separator)
		{
			// With ItemSpacing 4 and widths A=20, B=30 and a trailing Separator=2, the extent
			// 20+4+30+4+2=60 becomes 58. The spacing before the separator stays in the total.
			measureExtent = Math.Max(0.0, measureExtent - this.GetSizeExtent(lastVisibleChild.DesiredSize));
			lastVisibleChild.Measure(OrientedElementExtensions.CreateSize(
				this,
				0.0,
				this.GetSizeAscent(availableSize)));
		}

		// The presenter gets the total width of the row, not the width it has to fit into.
		var overflowPresenter = this.FindAncestorOfType<ScrollableOverflowPresenter>(false);
		if (overflowPresenter != null)
		{
			overflowPresenter.ChildExtent = measureExtent;
		}

		return OrientedElementExtensions.CreateSize(
			this,
			measureExtent,
			measureAscent);
	}

	#endregion
}
