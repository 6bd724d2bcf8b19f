namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Media;
using global::Avalonia.VisualTree;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// <para>A panel that supports laying out items in a stacked layout of two or three rows.</para>
/// </summary>
/// <remarks>
/// <para><b>RibbonMultiRowControlGroupPanel</b> is logically similar to <see cref="StackPanel"/>, but
/// it allows for two or three rows of content and is dependent on how contents are ordered to achieve that.</para>
/// <para>It's not very useful when used without <see cref="RibbonMultiRowControlGroup"/>.</para>
/// </remarks>
[ToolboxItem(false)]
public class RibbonMultiRowControlGroupPanel : AnimatedPanelBase, IRenderingControl {
	private const Double SeparatorMargin = 7;
	private const Double MultiRowSpacing = 4;

	private static readonly AttachedProperty<Int32> RowIndexProperty = AvaloniaProperty.RegisterAttached<Visual, Int32>("RowIndex", typeof(RibbonMultiRowControlGroupPanel));
	private List<Rect>? separators;

	private enum GroupSeparatorMode {
		None,
		WithSmallGap,
		WithLargeGap,
	}

	void IRenderingControl.Render(DrawingContext context) {
		if (this.separators != null && this.Owner?.SeparatorBrush is {} brush) {
			foreach (Rect s in this.separators) {
				context.DrawRectangle(brush, null, s);
			}
		}
	}

	internal RibbonMultiRowControlGroup? Owner => this.TemplatedParent as RibbonMultiRowControlGroup;

	private static Int32 GetRowIndex(AvaloniaObject obj) => obj.GetValue(RowIndexProperty);

	private static void SetRowIndex(AvaloniaObject obj, Int32 value) => obj.SetValue(RowIndexProperty, value);
	
	private Size ArrangeStackingRow(Size arrangeSize, RibbonGroupPanelLayoutMode layoutMode) {
		this.separators = null;
		
		Double x = 0;
		Int32 visibleCount = 0;
		Double prevSeparatorExtent = 0;
		Boolean stackingMode = layoutMode == RibbonGroupPanelLayoutMode.Stacking;
		var visibleChildren = this.Children.Where(c => c.IsVisible).ToList();
		for (Int32 i = 0; i < visibleChildren.Count; i++) {
			var child = visibleChildren[i];
			
			// Calculate spacer extents surrounding the child
			BarsHelper.GetSpacerExtentAroundChild(child, out var before, out var after);

			if (child.DesiredSize.Width > 0 && visibleCount++ > 0) {
				// Account for item spacing
				if (child.DesiredSize.Width > 0) {
					if (stackingMode && RibbonMultiRowControlGroupPanel.GetSeparatorMode(visibleChildren, i) == GroupSeparatorMode.WithLargeGap) {
						Double gap = Math.Max(6, Math.Max(prevSeparatorExtent, before));
						this.separators ??= [];
						this.separators.Add(new Rect(x + gap, SeparatorMargin, 1, Math.Max(0, arrangeSize.Height - SeparatorMargin - SeparatorMargin)));
						x += 1 + (2 * gap);
					}
					else x += Math.Max(2, Math.Max(prevSeparatorExtent, before));
				}
			}

			Rect rect = new Rect(
				x,
				((arrangeSize.Height - child.DesiredSize.Height) / 2).Round(QuaneniaSoftware.RoundMode.Round),
				child.DesiredSize.Width,
				child.DesiredSize.Height
			);

			this.ArrangeChildWithAnimation(child, rect);

			// Advance x coordinate
			x += child.DesiredSize.Width;
			if (child.DesiredSize.Width > 0)
				prevSeparatorExtent = after;
		}

		x = Math.Ceiling(x);
		return new(x, arrangeSize.Height);
	}

	private Size ArrangeStackingMultiRow(Size arrangeSize, IList<Control> visibleChildren, Double[] rowYValues) {
		this.separators = [];
		
		Double[] rowX = new Double[rowYValues.Length];
		ISupportsStarSizing[] starSizers = new ISupportsStarSizing[rowYValues.Length];

		Double oneRowHeight = (arrangeSize.Height - MultiRowSpacing) / 3;
		Boolean isThreeRows = rowYValues.Length == 3;
		for (Int32 i = 0; i < visibleChildren.Count; i++) {
			var child = visibleChildren[i];
			Int32 rowIndex = RibbonMultiRowControlGroupPanel.GetRowIndex(child);

			// Calculate spacer extents surrounding the child
			Double spacerSize = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, i, isThreeRows, out _);

			// Store width for the row
			rowX[rowIndex] += spacerSize + child.DesiredSize.Width;
			
			// Keep track of a child eligible to receive all remaining space for the row
			if (child is ISupportsStarSizing entry && entry.IsStarSizingAllowed && starSizers[rowIndex] == null)
				starSizers[rowIndex] = entry;
		}

		Double layoutWidth = Math.Ceiling(rowX.Max());
		Double[] arrangedX = new Double[rowYValues.Length];

		for (Int32 i = 0; i < visibleChildren.Count; i++) {
			var child = visibleChildren[i];
			Int32 rowIndex = RibbonMultiRowControlGroupPanel.GetRowIndex(child);

			// Calculate spacer extents surrounding the child
			Double spacerSize = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, i, isThreeRows, out var separatorMode);

			// Add separator
			if (separatorMode == GroupSeparatorMode.WithLargeGap)
				this.separators.Add(new Rect(arrangedX[rowIndex] + 2, rowYValues[rowIndex] + 2, 1, Math.Max(0, oneRowHeight - 4)));
			
			// Advance x coordinate
			arrangedX[rowIndex] += spacerSize;			
			
			Double y = rowYValues[rowIndex] + (oneRowHeight - child.DesiredSize.Height) / 2;
			y = Math.Ceiling(y);  // Attempt to fix flicker
			
			Rect rect = new(
				arrangedX[rowIndex],
				y,
				child.DesiredSize.Width,
				child.DesiredSize.Height
			);

			arrangedX[rowIndex] += child.DesiredSize.Width;

			// Ensure that the cell with star sizing gets the remaining space
			if (starSizers[rowIndex] == child) {
				Double remainingSpace = Math.Max(0, layoutWidth - rowX[rowIndex]);
				if (remainingSpace > 0) {
					rect = rect.WithWidth(rect.Width + remainingSpace);
					arrangedX[rowIndex] += remainingSpace;
				}
			}

			this.ArrangeChildWithAnimation(child, rect);
		}

		return new(layoutWidth, arrangeSize.Height);
	}

	private Size ArrangeStackedThreeRow(Size arrangeSize) {
		var visibleChildren = this.GetVisibleChildrenInDisplayOrder(isThreeRowMode: true);
		var oneRowHeight = Math.Ceiling((arrangeSize.Height - MultiRowSpacing) / 3);
		var rowYValues = new Double[] { 0, Math.Round((arrangeSize.Height - oneRowHeight) / 2), Math.Round(arrangeSize.Height - oneRowHeight) };
		return this.ArrangeStackingMultiRow(arrangeSize, visibleChildren, rowYValues);
	}

	private Size ArrangeStackedTwoRow(Size arrangeSize) {
		var visibleChildren = this.GetVisibleChildrenInDisplayOrder(isThreeRowMode: false);
		var oneRowHeight = Math.Ceiling((arrangeSize.Height - MultiRowSpacing) / 3);
		var yDelta = Math.Max(0, Math.Ceiling(oneRowHeight / 2.5));
		var rowYValues = new Double[] { Math.Round(yDelta), Math.Round(arrangeSize.Height - yDelta - oneRowHeight) };
		return this.ArrangeStackingMultiRow(arrangeSize, visibleChildren, rowYValues);
	}

	private RibbonGroupPanelLayoutMode GetLayoutMode() => this.Owner?.PanelLayoutMode ?? RibbonGroupPanelLayoutMode.Stacking;

	private static Size[] GetMaxWidths(IList<Control> visibleChildren, Boolean isThreeRowMode) {
		Size[] maxWidths = new Size[isThreeRowMode ? 3 : 2];
		for (Int32 i = 0; i < visibleChildren.Count; i++) {
			var child = visibleChildren[i];
			Int32 row = RibbonMultiRowControlGroupPanel.GetRowIndex(child);

			Size maxWidth = maxWidths[row];
			Double spacerWidth = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, i, isThreeRowMode, out _);
			Size newMaxWidth = new(maxWidth.Width + spacerWidth + child.DesiredSize.Width, Math.Max(maxWidth.Height, child.DesiredSize.Height));
			maxWidths[row] = newMaxWidth;
		}

		return maxWidths;
	}

	private static GroupSeparatorMode GetSeparatorMode(IList<Control> children, Int32 index) {
		if (index <= 0 || index >= children.Count)
			return GroupSeparatorMode.None;

		// Find previous visible control
		Control? previousControl = null;
		for (Int32 i = index - 1; previousControl == null && i >= 0; i--) {
			Control c = children[i];
			if (c.IsVisible)
				previousControl = c;
		}

		if (previousControl == null)
			return GroupSeparatorMode.None;

		Control control = children[index];

		// Either neighbor may request a separator, but neither may refuse one
		Boolean? previousRequiresSeparator = RibbonMultiRowControlGroupPanel.GetRequiresSeparator(previousControl as RibbonControlGroup, previousControl, control);
		if (previousRequiresSeparator == false)
			return GroupSeparatorMode.None;

		Boolean? requiresSeparator = RibbonMultiRowControlGroupPanel.GetRequiresSeparator(children[index] as RibbonControlGroup, previousControl, control);
		if (requiresSeparator == false)
			return GroupSeparatorMode.None;

		return (previousRequiresSeparator == true) || (requiresSeparator == true)
			? GroupSeparatorMode.WithLargeGap
			: GroupSeparatorMode.None;
	}

	private static Double GetSpacerSize(IList<Control> children, Int32 index, Boolean isThreeRowMode, out GroupSeparatorMode separatorMode) {
		separatorMode = RibbonMultiRowControlGroupPanel.GetSeparatorModeBetweenNeighbors(children, index, isThreeRowMode);

		switch (separatorMode) {
			case GroupSeparatorMode.WithLargeGap:
				return 5;
			case GroupSeparatorMode.WithSmallGap:
				if (index > 0) {
					Control previousControl = children[index - 1];
					Control nextControl = children[index];
					BarsHelper.GetSpacerExtentAroundChild(previousControl, out _, out var previousAfter);
					BarsHelper.GetSpacerExtentAroundChild(nextControl, out var nextBefore, out _);
					return Math.Max(2, Math.Max(previousAfter, nextBefore));
				}
				return 0;
			default:
				return 0;
		}
	}

	private static GroupSeparatorMode GetSeparatorModeBetweenNeighbors(IList<Control> children, Int32 index, Boolean isThreeRowMode) {
		if (index <= 0 || index >= children.Count)
			return GroupSeparatorMode.None;

		// Find previous visible control
		Control? previousControl = null;

		// Account for collapsed controls
		for (Int32 i = index - 1; previousControl == null && i >= 0; i--) {
			Control c = children[i];
			if (c.IsVisible)
				previousControl = c;
		}

		// Separators only apply between controls in the same row
		if (previousControl == null || RibbonMultiRowControlGroupPanel.GetRowIndex(previousControl) != RibbonMultiRowControlGroupPanel.GetRowIndex(children[index]))
			return GroupSeparatorMode.None;

		// Account for custom separator mode
		var previousAllowsSeparator = true;
		var allowsSeparator = true;
		if (previousControl is RibbonControlGroup previousControlGroup)
			switch (previousControlGroup.SeparatorMode) {
				case RibbonControlGroupSeparatorMode.Never:
					previousAllowsSeparator = false;
					break;

				case RibbonControlGroupSeparatorMode.MultiRowThreeRowOnly:
					previousAllowsSeparator = isThreeRowMode;
					break;

				case RibbonControlGroupSeparatorMode.MultiRowTwoRowOnly:
					previousAllowsSeparator = !isThreeRowMode;
					break;
			}

		if (previousAllowsSeparator)
			if (children[index] is RibbonControlGroup controlGroup)
				switch (controlGroup.SeparatorMode) {
					case RibbonControlGroupSeparatorMode.Never:
						allowsSeparator = false;
						break;

					case RibbonControlGroupSeparatorMode.MultiRowThreeRowOnly:
						allowsSeparator = isThreeRowMode;
						break;

					case RibbonControlGroupSeparatorMode.MultiRowTwoRowOnly:
						allowsSeparator = !isThreeRowMode;
						break;
				}

		return previousAllowsSeparator && allowsSeparator
			? GroupSeparatorMode.WithLargeGap
			: GroupSeparatorMode.WithSmallGap;
	}

	private IList<Control> GetVisibleChildrenInDisplayOrder(Boolean isThreeRowMode) {
		Int32 count = this.Children.Count;

		// Build an order array out of sequential indices based upon the usual item order
		IList<Int32>? indices = null;
		if (isThreeRowMode) {
			indices = [];

			// Apply custom ordering first
			var customOrder = this.Owner?.ThreeRowItemSortOrder;
			if (customOrder != null)
				foreach (Int32 index in customOrder)
					if (index >= 0 && index < count && !indices.Contains(index))
						indices.Add(index);

			// Add all remaining children in the default order to the end of the list
			for (Int32 i = 0; i < count; i++)
				if (!indices.Contains(i))
					indices.Add(i);
		}

		// Find out which children are visible and get in display order
		List<Control> result = new(count);

		for (Int32 i = 0; i < count; i++) {
			Int32 currentIndex = isThreeRowMode ? indices![i] : i;
			var child = this.Children[currentIndex];
			if (child.IsVisible)
				result.Add(child);
		}

		return result;
	}

	private static Boolean? GetRequiresSeparator(RibbonControlGroup? controlGroup, Control previousControl, Control control) {
		if (controlGroup == null)
			return null;

		return controlGroup.SeparatorMode switch {
			RibbonControlGroupSeparatorMode.Always => true,
			RibbonControlGroupSeparatorMode.StackingNeighborDifferentVariantSize =>
				BarControlService.GetVariantSize(previousControl) != BarControlService.GetVariantSize(control),
			RibbonControlGroupSeparatorMode.StackingNeighborSameVariantSize =>
				BarControlService.GetVariantSize(previousControl) == BarControlService.GetVariantSize(control),
			_ => false
		};
	}

	private Size GetWrappingSize(Size availableSize, RibbonGroupPanelLayoutMode layoutMode) {
		Double x = 0;
		Double y = 0;
		Int32 visibleCount = 0;
		Double prevSeparatorExtent = 0;
		Boolean stackingMode = layoutMode == RibbonGroupPanelLayoutMode.Stacking;
		var visibleChildren = this.Children.Where(c => c.IsVisible).ToList();
		for (Int32 i = 0; i < visibleChildren.Count; i++) {
			var child = visibleChildren[i];
			
			// Measure child
			child.Measure(new Size(Double.PositiveInfinity, availableSize.Height));

			if (child.DesiredSize.Width > 0) {
				// Calculate spacer extents surrounding the child
				BarsHelper.GetSpacerExtentAroundChild(child, out var before, out var after);

				if (visibleCount++ > 0) {
					// Account for item spacing
					if (stackingMode && RibbonMultiRowControlGroupPanel.GetSeparatorMode(visibleChildren, i) == GroupSeparatorMode.WithLargeGap) {
						Double gap = Math.Max(6, Math.Max(prevSeparatorExtent, before));
						x += 1 + (2 * gap);
					}
					else x += Math.Max(2, Math.Max(prevSeparatorExtent, before));
				}

				// Account for width
				x += child.DesiredSize.Width;
				y = Math.Max(y, child.DesiredSize.Height);
				prevSeparatorExtent = after;
			}
		}

		x = Math.Ceiling(x);
		return new(x, y);
	}

	private Size GetWrappingSizeForThreeRow(Size availableSize) {
		var visibleChildren = this.GetVisibleChildrenInDisplayOrder(isThreeRowMode: true);

		// Distribute children between the first and last rows
		DistributeChildrenToOuterRows(availableSize, visibleChildren, lastRowIndex: 2);
		Size[] maxWidths = GetMaxWidths(visibleChildren, true);

		// Find the first child that was not placed in the first row
		Int32 startIndex = -1;
		for (Int32 i = 0; i < visibleChildren.Count; i++)
			if (RibbonMultiRowControlGroupPanel.GetRowIndex(visibleChildren[i]) > 0) {
				startIndex = i;
				break;
			}

		if (startIndex != -1) {
			// Move controls next to the boundary into the middle row, alternating between the first and last rows
			Int32 beforeIndex = startIndex - 1;
			Int32 afterIndex = startIndex;
			while (beforeIndex >= 0 && afterIndex < visibleChildren.Count) {
				Int32 activeIndex;
				if (beforeIndex > 0 && maxWidths[0].Width > maxWidths[2].Width)
					activeIndex = beforeIndex--;
				else {
					if (afterIndex >= visibleChildren.Count - 1)
						break;
					activeIndex = afterIndex++;
				}

				Control child = visibleChildren[activeIndex];

				// Only move from the first row to the middle row if the first row remains wider
				if (RibbonMultiRowControlGroupPanel.GetRowIndex(child) == 0 && maxWidths[0].Width - child.DesiredSize.Width > maxWidths[1].Width) {
					Double spacerWidth = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, activeIndex, true, out _);
					maxWidths[0] = maxWidths[0].WithWidth(maxWidths[0].Width - (child.DesiredSize.Width + spacerWidth));
					RibbonMultiRowControlGroupPanel.SetRowIndex(child, 1);
					Double spacerWidth2 = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, activeIndex + 1, true, out _);
					maxWidths[1] = maxWidths[1].WithWidth(maxWidths[1].Width + (child.DesiredSize.Width + spacerWidth2));
				}
				else
					// Only move from the last row to the middle row if the last row remains wider
					if (RibbonMultiRowControlGroupPanel.GetRowIndex(child) == 2 && maxWidths[2].Width - child.DesiredSize.Width > maxWidths[1].Width) {
						Double spacerWidth = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, activeIndex + 1, true, out _);
						maxWidths[2] = maxWidths[2].WithWidth(maxWidths[2].Width - (child.DesiredSize.Width + spacerWidth));
						RibbonMultiRowControlGroupPanel.SetRowIndex(child, 1);
						Double spacerWidth2 = RibbonMultiRowControlGroupPanel.GetSpacerSize(visibleChildren, activeIndex, true, out _);
						maxWidths[1] = maxWidths[1].WithWidth(maxWidths[1].Width + (child.DesiredSize.Width + spacerWidth2));
					}
					else break;
			}
		}

		// Give star-sized children the remaining row width
		this.MeasureStarSizedChildren(availableSize, visibleChildren, maxWidths);

		Int32 rowCount = maxWidths.Length;
		return new(Math.Ceiling(Math.Max(maxWidths[0].Width, Math.Max(maxWidths[1].Width, maxWidths[2].Width))), Math.Max(Math.Max(maxWidths[0].Height, maxWidths[1].Height), maxWidths[2].Height) * rowCount + MultiRowSpacing);
	}

	private Size GetWrappingSizeForTwoRow(Size availableSize) {
		var visibleChildren = this.GetVisibleChildrenInDisplayOrder(isThreeRowMode: false);

		// Distribute children between the first and last rows
		DistributeChildrenToOuterRows(availableSize, visibleChildren, lastRowIndex: 1);
		Size[] maxWidths = GetMaxWidths(visibleChildren, false);

		// Give star-sized children the remaining row width
		this.MeasureStarSizedChildren(availableSize, visibleChildren, maxWidths);

		return new(Math.Ceiling(Math.Max(maxWidths[0].Width, maxWidths[1].Width)), Math.Max(maxWidths[0].Height, maxWidths[1].Height) * 3 + MultiRowSpacing);
	}

	private static Size[] DistributeChildrenToOuterRows(Size availableSize, IList<Control> visibleChildren, Int32 lastRowIndex) {
		foreach (var child in visibleChildren)
			child.Measure(availableSize);

		Size[] rowSizes = new Size[lastRowIndex + 1];
		Int32 startIndex = 0;
		Int32 endIndex = visibleChildren.Count - 1;
		while (startIndex <= endIndex) {
			// Take from the front for the first row and from the back for the last row, keeping both balanced
			Boolean useFirstRow = rowSizes[0].Width <= rowSizes[lastRowIndex].Width;
			Control child = visibleChildren[useFirstRow ? startIndex++ : endIndex--];
			Int32 row = useFirstRow ? 0 : lastRowIndex;
			RibbonMultiRowControlGroupPanel.SetRowIndex(child, row);
			rowSizes[row] = new(rowSizes[row].Width + child.DesiredSize.Width, Math.Max(rowSizes[row].Height, child.DesiredSize.Height));
		}

		return rowSizes;
	}

	private void MeasureStarSizedChildren(Size availableSize, IList<Control> visibleChildren, Size[] rowSizes) {
		ISupportsStarSizing[] starSizers = new ISupportsStarSizing[rowSizes.Length];
		for (Int32 i = 0; i < visibleChildren.Count; i++) {
			var child = visibleChildren[i];
			Int32 rowIndex = RibbonMultiRowControlGroupPanel.GetRowIndex(child);

			// Keep track of a child eligible to receive all remaining space for the row
			if (child is ISupportsStarSizing entry && entry.IsStarSizingAllowed && starSizers[rowIndex] == null)
				starSizers[rowIndex] = entry;
		}

		Double layoutWidth = Math.Ceiling(rowSizes.Max(s => s.Width));

		for (Int32 row = 0; row < rowSizes.Length; row++) {
			if (starSizers[row] is Control starChild) {
				Double remainingSpace = Math.Max(0, layoutWidth - rowSizes[row].Width);
				if (remainingSpace > 0)
					starChild.Measure(new Size(starChild.DesiredSize.Width + remainingSpace, availableSize.Height));
			}
		}
	}

	/// <summary>
	/// Arranges the children of the panel.
	/// </summary>
	/// <param name="finalSize">The final size allotted to the panel.</param>
	/// <returns>The size actually used.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var layoutMode = this.GetLayoutMode();
		Size size = layoutMode switch {
			RibbonGroupPanelLayoutMode.TwoRow => this.ArrangeStackedTwoRow(finalSize),
			RibbonGroupPanelLayoutMode.ThreeRow => this.ArrangeStackedThreeRow(finalSize),
			_ => this.ArrangeStackingRow(finalSize, layoutMode),
		};

		// Report the arranged extent to a scrolling overflow presenter
		if (this.FindAncestorOfType<ScrollableOverflowPresenter>() is {} presenter)
			presenter.ChildExtent = size.Width;

		return finalSize;
	}

	/// <summary>
	/// Measures the children of the panel.
	/// </summary>
	/// <param name="availableSize">The available size that was given by the parent control.</param>
	/// <returns>The desired size of the panel.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		var layoutMode = this.GetLayoutMode();
		return layoutMode switch {
			RibbonGroupPanelLayoutMode.TwoRow => this.GetWrappingSizeForTwoRow(availableSize),
			RibbonGroupPanelLayoutMode.ThreeRow => this.GetWrappingSizeForThreeRow(availableSize),
			_ => this.GetWrappingSize(availableSize, layoutMode),
		};
	}
}
