using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Provides the panel used to arrange a list of tab headers.
/// </summary>
[ToolboxItem(false)]
public class RibbonTabHeaderItemsControlPanel : Panel, IOrientedElement {

	private RibbonTabHeaderItemsControl? RibbonTabHeaderItemsControl => this.TemplatedParent as RibbonTabHeaderItemsControl;
	Orientation IOrientedElement.Orientation => Orientation.Horizontal;

	/// <summary>
	/// Provides visual metrics used to control how tab headers are laid out.
	/// </summary>
	private class TabMetricsCollection : List<TabMetrics> {

		/// <summary>
		/// Gets the sum of the desired width of tab headers within the collection.
		/// </summary>
		/// <returns>The sum of the desired width of tab headers within the collection.</returns>
		public double GetDesiredWidth() {
			return this.Sum(t => t.DesiredWidth);
		}

		/// <summary>
		/// Gets the sum of the minimum widths of tab headers within the collection.
		/// </summary>
		/// <returns>The sum of the minimum widths of tab headers within the collection.</returns>
		public double GetMinimumWidth() {
			return this.Sum(t => t.MinimumWidth);
		}

		/// <summary>
		/// Gets the sum of the truncated widths of tab headers within the collection.
		/// </summary>
		/// <returns>The sum of the truncated widths of tab headers within the collection.</returns>
		public double GetTruncatedWidth() {
			return this.Sum(t => t.TruncatedWidth);
		}

		/// <summary>
		/// Gets the opacity to use for tab separators given the specified non-separator width.
		/// </summary>
		/// <param name="nonSeparatorWidth">The non-separator width.</param>
		/// <returns>The opacity for tab separators.</returns>
		public double GetSeparatorOpacity(double nonSeparatorWidth) {
			nonSeparatorWidth = Math.Max(0, nonSeparatorWidth);

			double separatorOpacity = 0;
			var desiredTabWidthSum = GetDesiredWidth();

			if (nonSeparatorWidth < desiredTabWidthSum) {
				var truncatedTabWidthSum = GetTruncatedWidth();

				if (desiredTabWidthSum > truncatedTabWidthSum) {
					separatorOpacity = Math.Max(0, Math.Min(1, (desiredTabWidthSum - nonSeparatorWidth) / (desiredTabWidthSum - truncatedTabWidthSum)));
				}
			}

			return separatorOpacity;
		}

		/// <summary>
		/// Measures the tabs based on the specified width available for all tab headers, additional computed widths of the tab headers are returned.
		/// </summary>
		/// <param name="availableSize">The available size to measure tabs.</param>
		/// <param name="tabWidthSum">The sum of all tab widths.  When this method returns, the sum of all tab widths is returned.</param>
		/// <returns><c>true</c> if the tab headers were measured; otherwise, <c>false</c>.</returns>
		public bool TryMeasureTabs(Size availableSize, out double tabWidthSum) {
			tabWidthSum = 0;

			if (this.Count > 0) {
				var availableWidthDeficit = GetMinimumWidth() - availableSize.Width;

				if (availableWidthDeficit > 0) {
					// Reduce the widths of all tabs that are not truncated
					if (this.Count > 1) {
						var comparer = new LargestWidthComparer();

						// Reduce the widths of largest tabs first
						while (availableWidthDeficit > 0) {
							// Sort with largest trimmed tab widths first
							this.Sort(comparer);

							// Stop if every tab is already fully truncated
							var index = this.FindIndex(t => t.TrimmedWidth > t.TruncatedWidth);
							if (index < 0) {
								break;
							}
							var truncatableTabWidth = this[index].TrimmedWidth - this[index].TruncatedWidth;

							// Reduce the largest tab at least fractionally
							var trimmableTabWidth = (index + 1 < this.Count) ? this[index].TrimmedWidth - this[index + 1].TrimmedWidth : truncatableTabWidth;
							var tabWidthChange = Math.Min(availableWidthDeficit, Math.Min(truncatableTabWidth, Math.Max(1, trimmableTabWidth)));
							this[index].TrimmedWidth = Math.Max(this[index].TruncatedWidth, this[index].TrimmedWidth - tabWidthChange);
							availableWidthDeficit -= tabWidthChange;
						}

						// Measure and sum all the trimmed widths
						foreach (var tabMetrics in this) {
							tabWidthSum += tabMetrics.HideableTabHeader.MeasureWithHorizontalPadding(new Size(tabMetrics.TrimmedWidth, availableSize.Height), tabMetrics.MinPaddingExtent).Width;
						}
					}
					else {
						// Measure and sum trimmed width of one tab header
						var desiredWidth = Math.Max(availableSize.Width, this[0].HideableTabHeader.MinWidth);
						tabWidthSum += this[0].HideableTabHeader.MeasureWithHorizontalPadding(new Size(desiredWidth, availableSize.Height), this[0].MinPaddingExtent).Width;
					}

					return true;
				}
				else {
					availableWidthDeficit = GetDesiredWidth() - availableSize.Width;

					if (availableWidthDeficit > 0) {
						var change = Math.Ceiling(availableWidthDeficit / this.Count);

						// Reduce the padding of tab headers
						foreach (var tabMetrics in this) {
							var tabWidthChange = Math.Min(availableWidthDeficit, change);
							availableWidthDeficit = Math.Max(0, availableWidthDeficit - tabWidthChange);
							var desiredWidth = Math.Max(0, tabMetrics.DesiredWidth - tabWidthChange);
							var maximumPaddingExtent = Math.Max(0, tabMetrics.MaxPaddingExtent - tabWidthChange / 2);

							// Measure and sum the trimmed width
							tabWidthSum += tabMetrics.HideableTabHeader.MeasureWithHorizontalPadding(new Size(desiredWidth, availableSize.Height), maximumPaddingExtent).Width;
						}

						return true;
					}
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Provides visual metrics specific to a hideable tab header.
	/// </summary>
	private class TabMetrics {

		private readonly RibbonTabHeader tabHeader;

		/// <summary>
		/// Initializes a new instance of the <see cref="TabMetrics"/> class.
		/// </summary>
		/// <param name="tabHeader">The hideable tab header to track.</param>
		/// <param name="availableSize">The available size.</param>
		public TabMetrics(RibbonTabHeader tabHeader, Size availableSize) {
			this.tabHeader = tabHeader ?? throw new ArgumentNullException(nameof(tabHeader));

			tabHeader.MeasureWithHorizontalPadding(availableSize, this.MaxPaddingExtent);
			this.DesiredWidth = tabHeader.DesiredSize.Width;

			var availablePadding = Math.Max(0, this.MaxPaddingExtent - this.MinPaddingExtent);
			this.MinimumWidth = Math.Max(tabHeader.MinWidth, this.DesiredWidth - (2 * availablePadding));

			// Trimming starts from the minimum width
			this.TrimmedWidth = this.MinimumWidth;

			// Never truncate below the minimum width of the tab header
			this.TruncatedWidth = tabHeader.MinWidth;
		}

		/// <summary>
		/// Gets the maximum padding extent for the tab header.
		/// </summary>
		/// <value>The maximum padding extent for the tab header.</value>
		public double MaxPaddingExtent {
			get => Math.Max(this.MinPaddingExtent + 3, this.HideableTabHeader.MaxPaddingExtent);
		}

		/// <summary>
		/// Gets the minimum padding extent for the tab header.
		/// </summary>
		/// <value>The minimum padding extent for the tab header.</value>
		public double MinPaddingExtent {
			get => Math.Max(4, this.HideableTabHeader.MinPaddingExtent);
		}

		/// <summary>
		/// Gets the desired width of the tab header.
		/// </summary>
		/// <value>The desired width of the tab header.</value>
		public double DesiredWidth {
			get;
			private set;
		}

		/// <summary>
		/// Gets the minimum width of the tab header when using the minimum padding.
		/// </summary>
		/// <value>The minimum width of the tab header.</value>
		public double MinimumWidth {
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the width of the tab header after trimming.
		/// </summary>
		/// <value>The width of the tab header after trimming.</value>
		public double TrimmedWidth {
			get;
			set;
		}

		/// <summary>
		/// Gets the absolute minimum width of the tab header.  The header will never be trimmed to a width smaller this value.
		/// </summary>
		/// <value>The absolute minimum width of the tab header.</value>
		public double TruncatedWidth {
			get;
			private set;
		}

		/// <summary>
		/// Gets the associated tab header.
		/// </summary>
		/// <value>The associated tab header.</value>
		public RibbonTabHeader HideableTabHeader => this.tabHeader;
	}

	/// <summary>
	/// Sorts tab metrics based on the largest trimmed width.
	/// </summary>
	private class LargestWidthComparer : IComparer<TabMetrics> {

		/// <summary>
		/// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
		/// </summary>
		/// <param name="x">The first object to compare.</param>
		/// <param name="y">The second object to compare.</param>
		/// <returns>
		/// A signed integer that indicates the relative values of <paramref name="x"/> and <paramref name="y"/>, as shown in the following table.<br/>
		/// Less than zero: <paramref name="x"/> is less than <paramref name="y"/>.<br/>
		/// Zero: <paramref name="x"/> equals <paramref name="y"/>.<br/>
		/// Greater than zero: <paramref name="x"/> is greater than <paramref name="y"/>.
		/// </returns>
		public int Compare(TabMetrics? x, TabMetrics? y) {
			if (x is not null) {
				if (y is not null) {
					return -1 * x.TrimmedWidth.CompareTo(y.TrimmedWidth);
				}

				return 0;
			}
			else if (y is not null) {
				return 1;
			}

			return -1;
		}
	}

	/// <summary>
	/// Arranges the content of tab headers that will be displayed.
	/// </summary>
	/// <param name="finalSize">The size that this <see cref="Panel"/> should use to arrange its children. Accounts for the <see cref="Layoutable.HorizontalAlignment"/>, <see cref="Layoutable.VerticalAlignment"/>, and <see cref="Layoutable.Margin"/> of the children.</param>
	/// <returns>The actual size that is used after the element is arranged in layout.</returns>
	protected override Size ArrangeOverride(Size finalSize) {
		double leftOffset = 0;

		foreach (var child in this.Children) {
			if (child.IsVisible) {
				// Arrange child
				var childDesiredSize = child.DesiredSize;
				child.Arrange(new Rect(leftOffset, 0, childDesiredSize.Width, Math.Max(finalSize.Height, childDesiredSize.Height)));

				leftOffset += childDesiredSize.Width;
			}
		}

		// Set the overflow presenter's total child extent
		if (this.FindAncestorOfType<ScrollableOverflowPresenter>() is { } overflowPresenter) {
			overflowPresenter.ChildExtent = leftOffset;
		}

		this.RibbonTabHeaderItemsControl?.ArrangeSelectionElement(false);
		return finalSize;
	}

	/// <summary>
	/// Measures the overflow of the <see cref="ItemsControl.Items"/> and provides visual metrics used to adjust them accordingly.
	/// </summary>
	/// <param name="availableSize">The available size that this <see cref="Panel"/> should use to measure its children.</param>
	/// <returns>The size that this <see cref="Panel"/> requires to arrange its children.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		double totalWidth = 0;
		double maxHeight = 0;
		double nonTabWidth = 0;
		var measureSize = new Size(Double.PositiveInfinity, availableSize.Height);
		var tabMetricsCollection = new TabMetricsCollection();

		// Measure children except for hideable tabs
		foreach (var child in this.Children) {
			if (child.IsVisible) {
				var hideableTabHeader = child as RibbonTabHeader;

				if (hideableTabHeader is not null) {
					// Create tab metrics for each tab
					tabMetricsCollection.Add(new TabMetrics(hideableTabHeader, measureSize));
				}
				else {
					// Measure and include in width of non-tabs
					child.Measure(measureSize);
					nonTabWidth += child.DesiredSize.Width;
				}

				totalWidth += child.DesiredSize.Width;
				maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
			}
		}

		if (!Double.IsPositiveInfinity(availableSize.Width) && totalWidth > availableSize.Width) {
			// Measure tab headers based on remaining space
			var nonSeparatorWidth = Math.Max(0, availableSize.Width - nonTabWidth);
			if (tabMetricsCollection.TryMeasureTabs(new Size(nonSeparatorWidth, availableSize.Height), out var tabWidthSum)) {
				// Update the total width with the recomputed widths of tabs
				totalWidth = nonTabWidth + tabWidthSum;
			}
		}

		SetTabVisualState(tabMetricsCollection, totalWidth - nonTabWidth);

		return new Size(totalWidth, maxHeight);
	}

	private static void SetTabVisualState(TabMetricsCollection tabMetricsCollection, double nonSeparatorWidth) {
		var separatorOpacity = tabMetricsCollection.GetSeparatorOpacity(nonSeparatorWidth);

		foreach (var tabMetrics in tabMetricsCollection) {
			tabMetrics.HideableTabHeader.SeparatorOpacity = separatorOpacity;
			tabMetrics.HideableTabHeader.IsContentTruncated = tabMetrics.HideableTabHeader.DesiredSize.Width < tabMetrics.MinimumWidth;
		}
	}
}
