using System;
using System.ComponentModel;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;

using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a panel that contains and arranges RibbonGallery controls in rows and columns.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryPanel : AnimatedPanelBase
{
	/// <summary>
	/// Identifies the <c>FirstRowIndex</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> FirstRowIndexProperty = AvaloniaProperty.Register<RibbonGalleryPanel, int>(nameof(FirstRowIndex), 0, false, BindingMode.OneWay, null, coerce: CoerceFirstRowIndex);

	/// <summary>
	/// Identifies the <c>MaxFirstRowIndex</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<int> MaxFirstRowIndexProperty = AvaloniaProperty.Register<RibbonGalleryPanel, int>(nameof(MaxFirstRowIndex), 0, false, BindingMode.OneWay);

	private int arrangedColumnCount = 1;
	private int arrangedRowCount = 1;

	private bool hasMeasured;
	private Size lastFinalSize;
	private Size maxItemSize;

	/// <summary>
	/// Initializes the <see cref="RibbonGalleryPanel"/> class.
	/// </summary>
	static RibbonGalleryPanel()
	{
		AffectsArrange<RibbonGalleryPanel>(FirstRowIndexProperty);

		// Update the gallery's scroll commands when the row indices change
		FirstRowIndexProperty.Changed.AddClassHandler<RibbonGalleryPanel>((x, e) => x.Owner?.UpdateScrollCommands());
		MaxFirstRowIndexProperty.Changed.AddClassHandler<RibbonGalleryPanel>((x, e) => x.Owner?.UpdateScrollCommands());
	}

	/// <summary>
	/// Gets or sets the number of arranged columns in the last pass.
	/// </summary>
	/// <value>The number of arranged columns in the last pass.</value>
	private int ArrangedColumnCount { set => arrangedColumnCount = value; }

	/// <summary>
	/// Gets or sets the number of arranged rows in the last pass.
	/// </summary>
	/// <value>The number of arranged rows in the last pass.</value>
	private int ArrangedRowCount { set => arrangedRowCount = value; }

	/// <summary>
	/// Returns the number of columns to display based on the specified width, item width, and item count.
	/// </summary>
	/// <param name="availableWidth">The available width.</param>
	/// <param name="itemWidth">The width of an item.</param>
	/// <param name="itemCount">The number of items.</param>
	/// <returns>The number of columns to display.</returns>
	private int CalculateActualColumnCount(double availableWidth, double itemWidth, int itemCount)
	{
		var itemSpacing = this.ItemSpacing;
		var minWidth = Math.Min((itemCount * itemWidth) + (Math.Max(0, itemCount - 1) * itemSpacing), availableWidth);
		var currentWidth = Math.Max(0, (minWidth - itemWidth));

		var columns = 1;
		var maxColumnCount = this.GetCurrentColumnCount();
		for (var i = 1; i < itemCount; i++)
		{
			if (i >= maxColumnCount)
				break;

			currentWidth -= itemSpacing + itemWidth;

			if (currentWidth < 0)
				break;

			++columns;
		}

		return columns;
	}

	/// <summary>
	/// Gets the ideal row count.
	/// </summary>
	/// <param name="availableHeight">The available height.</param>
	/// <param name="itemHeight">The height of an item.</param>
	/// <returns>The ideal row count.</returns>
	private int CalculateActualRowCount(double availableHeight, double itemHeight)
	{
		var rows = 1;

		if (this.Owner?.LayoutMode == RibbonLayoutMode.Classic)
		{
			var itemSpacing = this.ItemSpacing;
			var minHeight = Math.Min(70d, availableHeight);
			var currentHeight = Math.Max(0, (minHeight - itemHeight));

			for (var i = 1; i < 3; i++)
			{
				currentHeight -= itemSpacing + itemHeight;

				if (currentHeight < 0)
					break;

				++rows;
			}
		}

		return rows;
	}

	/// <summary>
	/// Handles the coercion of the FirstRowIndex value.
	/// </summary>
	/// <param name="d">The object in which the coercion is being performed.</param>
	/// <param name="baseValue">The new, unconverted value.</param>
	/// <returns>A valid value to assign to the property.</returns>
	private static int CoerceFirstRowIndex(AvaloniaObject d, int baseValue)
	{
		return System.Math.Min(baseValue, ((RibbonGalleryPanel)d).MaxFirstRowIndex);
	}

	/// <summary>
	/// Returns the current column count.
	/// </summary>
	/// <returns>The current column count.</returns>
	private int GetCurrentColumnCount() => this.Owner?.GetCurrentColumnCount() ?? 1;

	/// <summary>
	/// Returns a padding that inflates the owner's padding up to the given value on each side.
	/// </summary>
	/// <param name="value">The desired spacing on each side.</param>
	/// <returns>The padding to add on each side.</returns>
	private Thickness GetInflatedPadding(double value)
	{
		if (value > 0)
		{
			var padding = this.Owner?.Padding ?? new Thickness();
			return new Thickness(Math.Max(0, value - padding.Left), Math.Max(0, value - padding.Top), Math.Max(0, value - padding.Right), Math.Max(0, value - padding.Bottom));
		}

		return new Thickness();
	}

	/// <summary>
	/// Returns the max size of the children.
	/// </summary>
	/// <returns>The max size of the children</returns>
	private Size GetMaxChildSize() => this.maxItemSize;

	/// <summary>
	/// Sets the max size of the children.
	/// </summary>
	/// <param name="maxChildSize">The new value of the max child size.</param>
	private void SetMaxChildSize(Size maxChildSize) => maxItemSize = maxChildSize;

	/// <summary>
	/// Gets the spacing between items.
	/// </summary>
	/// <value>The spacing between items.</value>
	private double ItemSpacing 
	{ 
		get
		{
			return Math.Max(0d, this.Owner?.ItemSpacing ?? 0d);
		}
	}

	/// <summary>
	/// Gets the owner of the panel.
	/// </summary>
	/// <value>The owner of the panel.</value>
	private RibbonGallery? Owner
	{
		get
		{
			return this.TemplatedParent as RibbonGallery;
		}
	}

	/// <summary>
	/// Arranges the content of the panel.
	/// </summary>
	/// <param name="finalSize">The <see cref="Size"/> that this element should use to arrange its child elements.</param>
	/// <returns>
	/// The actual size that is used after the element is arranged in layout.
	/// </returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		var isSameSize = this.hasMeasured && this.lastFinalSize == finalSize;
		this.lastFinalSize = finalSize;
		this.hasMeasured = true;

		var itemSpacing = this.ItemSpacing;

		// Determine padding to take into account for return value of measure
		var padding = this.GetInflatedPadding(itemSpacing);

		// Determine child rects
		var rect = new Rect(padding.Left,
							padding.Top,
							Math.Max(0, finalSize.Width - padding.Left - padding.Right),
							Math.Max(0, finalSize.Height - padding.Top - padding.Bottom));

		// Determine column count based on children and available space, rounding row/column counts down
		var items = this.Children.Where(e => e.IsVisible).ToArray();
		var maxChildSize = this.GetMaxChildSize();
		var rows = this.CalculateActualRowCount(rect.Height, maxChildSize.Height);
		var columns = this.CalculateActualColumnCount(rect.Width, maxChildSize.Width, items.Length);

		var arrangementRowHeight = (rows * maxChildSize.Height) + (Math.Max(0, rows - 1) * itemSpacing);
		var extraHeight = Math.Max(0d, Math.Ceiling(rect.Height - arrangementRowHeight) / 2);
		var half = Math.Max(2, extraHeight);

		// Update scroll position
		var x = rect.Left;
		var y = rect.Top;
		var firstRowIndex = this.FirstRowIndex;
		var rowCount = Math.Max(1, (int)Math.Ceiling((double)items.Length / columns));
		var maxRowFirstRowIndex = Math.Max(0, rowCount - (rows - 1) - 1);
		if (this.MaxFirstRowIndex != maxRowFirstRowIndex)
		{
			this.MaxFirstRowIndex = maxRowFirstRowIndex;
			this.CoerceValue(FirstRowIndexProperty);
			firstRowIndex = this.FirstRowIndex;
		}
		var lastRowIndex = firstRowIndex + (rows - 1);

		// Align arrangement with FirstRowIndex
		y -= firstRowIndex * (maxChildSize.Height + itemSpacing);

		// Adjust arrangement half
		if (firstRowIndex == 0)
			y += extraHeight;
		else
			y -= half;

		// Actually arrange items
		var r = 1;
		var i = 0;
		foreach (var item in items)
		{
			// Check for new column
			if (i > 0 && i % columns == 0)
			{
				// Adjust arrangement
				if (firstRowIndex == r)
					y += half + extraHeight;
				else if (lastRowIndex == r - 1)
					y += extraHeight + half;

				// Calculate new row based on the previous row size and spacing
				x = rect.Left;
				y += itemSpacing + maxChildSize.Height;
				r++;
			}

			++i;

			// Determine next column position
			if (x > rect.Left)
				x = x + itemSpacing;

			// Calculate new item
			var childRect = new Rect(x, y, maxChildSize.Width, maxChildSize.Height);

			// Arrange item
			ArrangeChildWithAnimation(item, childRect, !isSameSize);

			// Update x-offset
			x = x + maxChildSize.Width;
		}

		// Maintain calculated row and column counts for future use
		this.ArrangedRowCount = Math.Max(1, rows);
		this.ArrangedColumnCount = Math.Max(1, columns);

		// Always size to available width
		return finalSize;
	}

	/// <summary>
	/// Gets the current FirstRowIndex value.
	/// </summary>
	public int FirstRowIndex
	{
		get => GetValue(FirstRowIndexProperty);
	}

	/// <summary>
	/// Gets or sets the largest valid value for the first visible row index.
	/// </summary>
	/// <value>The largest valid value for the first visible row index.</value>
	public int MaxFirstRowIndex { get => GetValue(MaxFirstRowIndexProperty); internal set => SetValue(MaxFirstRowIndexProperty, value); }

	/// <summary>
	/// Implements the standard measuring routines for the UI element.
	/// </summary>
	/// <param name="availableSize">The available space that a parent element can allocate to this element during measuring.</param>
	/// <returns>The desired size of this element during layout.</returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		this.hasMeasured = false;
		var itemSpacing = this.ItemSpacing;

		// Determine padding to take into account for return value of measure
		var padding = this.GetInflatedPadding(itemSpacing);

		// Measure children
		var availableHeight = Math.Max(0, availableSize.Height - padding.Top - padding.Bottom);
		var ribbonGallery = this.Owner;
		var maxItemWidth = Math.Max(0, ribbonGallery?.MinItemWidth ?? 0);
		var maxItemHeight = Math.Max(0, ribbonGallery?.MinItemHeight ?? 0);
		var items = this.Children.Where(c => c.IsVisible).ToArray();
		foreach (var child in items)
		{
			child.Measure(new Size(double.PositiveInfinity, availableHeight));

			maxItemWidth = Math.Max(maxItemWidth, child.DesiredSize.Width);
			maxItemHeight = Math.Max(maxItemHeight, child.DesiredSize.Height);
		}

		this.SetMaxChildSize(new Size(maxItemWidth, maxItemHeight));

		// Determine max columns
		var rows = this.CalculateActualRowCount(availableHeight, maxItemHeight);
		var columns = this.GetCurrentColumnCount();

		// Calculate arrangement width
		var arrangementWidth = padding.Left + maxItemWidth + padding.Right;
		for (var i = 1; i < items.Length; i++)
		{
			if (i >= columns)
				break;

			if ((arrangementWidth + itemSpacing + maxItemWidth) > availableSize.Width)
				break;

			arrangementWidth += itemSpacing + maxItemWidth;
		}

		// Calculate arrangement height
		var arrangementHeight = padding.Top + (maxItemHeight * rows) + (itemSpacing * Math.Max(0, rows - 1)) + padding.Bottom;

		var desiredSize = new Size(Math.Round(arrangementWidth, MidpointRounding.AwayFromZero), Math.Round(arrangementHeight, MidpointRounding.AwayFromZero));

		// Simulate even pixel height since row height may be off by a pixel due to height padding/margins
		if (ribbonGallery?.LayoutMode == RibbonLayoutMode.Classic && ribbonGallery.VariantSize != VariantSize.Small)
		{
			var gap = desiredSize.Height % 6;
			if (gap > 0)
				desiredSize = desiredSize.WithHeight(desiredSize.Height + (6 - gap));
		}

		return desiredSize;
	}
}
