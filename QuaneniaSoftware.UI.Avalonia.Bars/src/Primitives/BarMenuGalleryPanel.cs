using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
	/// <summary>Represents a panel that arranges bar menu gallery items inside.</summary>
	[ToolboxItem(false)]
	public class BarMenuGalleryPanel : Panel, IRenderingControl
	{
		private Size itemSize;

		private List<double>? separatorPositions;

		/// <summary>Gets the item spacing.</summary>
		private double ItemSpacing => Math.Max(0, this.ParentMenuGallery?.ItemSpacing ?? 0);

		/// <summary>Gets the maximum column count.</summary>
		private int MaxColumnCount => Math.Max(this.MinColumnCount, this.ParentMenuGallery?.MaxColumnCount ?? int.MaxValue);

		void IRenderingControl.Render(DrawingContext context)
		{
			if (this.separatorPositions != null)
			{
				var borderBrush = this.ParentMenuGallery?.BorderBrush;
				if (borderBrush != null)
				{
					foreach (var positionY in this.separatorPositions)
					{
						var rect = new Rect(0, positionY, this.Bounds.Width, 1);
						context.DrawRectangle(borderBrush, null, rect);
					}
				}
			}
		}

		/// <summary>Arranges elements in non-custom grid panel layout.</summary>
		private Size ArrangeInNonCustomLayoutPanel(Size finalSize)
		{
			var itemSpacing = this.ItemSpacing;
			var margin = this.GetBoundsMargin(itemSpacing);
			var children = this.Children.Where(c => c.IsVisible).ToArray();
			var firstIsMenuItemAppearance = this.GetIsMenuItem(BarMenuGalleryPanel.GetItemLayoutBehavior(children.FirstOrDefault()));
			var lastIsMenuItemAppearance = this.GetIsMenuItem(BarMenuGalleryPanel.GetItemLayoutBehavior(children.LastOrDefault()));

			// Iterate and arrange within finalSize bounds
			var x = margin.Left;
			var y = firstIsMenuItemAppearance ? 0 : margin.Top;
			var columnCount = 1 + (this.itemSize.Width > 0 ? (int)(Math.Max(0, Math.Ceiling(finalSize.Width) - margin.Left - this.itemSize.Width - margin.Right) / (itemSpacing + this.itemSize.Width)) : 0);
			columnCount = Math.Min(columnCount, this.MaxColumnCount);
			this.separatorPositions = null;
			var groupSeparatorCount = 0;
			var itemInRowCount = 0;
			BarGalleryItemLayoutBehavior? lastItemLayoutBehavior = null;
			foreach (var child in children)
			{
				// Add extra space for layout group changes
				var childItemLayoutBehavior = BarMenuGalleryPanel.GetItemLayoutBehavior(child);
				if (this.HasLayoutBehaviorChanged(lastItemLayoutBehavior, childItemLayoutBehavior))
					y += itemSpacing;
				lastItemLayoutBehavior = childItemLayoutBehavior;

				if (this.GetIsMenuItem(childItemLayoutBehavior))
				{
					// Move to the next line if partially placed in a gallery row
					if (itemInRowCount > 0)
						y += this.itemSize.Height;

					// Add extra space between groups
					if (child is GroupItem)
					{
						if (groupSeparatorCount++ > 0)
						{
							this.separatorPositions ??= new List<double>();
							this.separatorPositions.Add(y + 1);
							y += 3;
						}
					}

					// Arrange menu item within finalSize bounds
					var bounds = new Rect(0, y, finalSize.Width, child.DesiredSize.Height);
					child.Arrange(bounds);
					itemInRowCount = 0;
					x = margin.Left;
					y += child.DesiredSize.Height;
				}
				else
				{
					if (itemInRowCount++ > 0)
					{
						if ((columnCount == 1) || ((itemInRowCount % columnCount) == 1))
						{
							x = margin.Left;
							y += this.itemSize.Height + BarMenuGalleryPanel.GetGroupVerticalSpacing(child, itemSpacing);
						}
					}
					if (x > margin.Left)
						x += itemSpacing;

					// Arrange gallery item within finalSize bounds
					var bounds = new Rect(x, y, this.itemSize.Width, this.itemSize.Height);
					child.Arrange(bounds);
					x += this.itemSize.Width;
				}
			}

			if (itemInRowCount > 0)
				y += this.itemSize.Height;

			y += lastIsMenuItemAppearance ? 0 : margin.Bottom;

			// Use full width, but no more than available height
			return finalSize;
		}

		/// <summary>Arranges elements in custom panel layout.</summary>
		private Size ArrangeInResizableLayoutPanel(Size finalSize)
		{
			var itemSpacing = this.ItemSpacing;
			var margin = this.GetBoundsMargin(itemSpacing);

			// Iterate and arrange within finalSize bounds
			var y = margin.Top;
			this.separatorPositions = null;
			var groupSeparatorCount = 0;
			var menuItemCount = 0;
			foreach (var child in this.Children.Where(c => c.IsVisible))
			{
				var itemLayoutBehavior = BarMenuGalleryPanel.GetItemLayoutBehavior(child);

				// Add extra space for layout group changes and gallery item changes
				if ((menuItemCount++ > 0) && this.IsGalleryItem(itemLayoutBehavior))
					y += itemSpacing;

				// Add extra space between groups
				if (child is GroupItem)
				{
					if (groupSeparatorCount++ > 0)
					{
						this.separatorPositions ??= new List<double>();
						this.separatorPositions.Add(y + 1);
						y += 3;
					}
				}

				// Arrange menu item or gallery item within finalSize bounds
				var bounds = new Rect(margin.Left, y, Math.Max(0, finalSize.Width - margin.Left - margin.Right), child.DesiredSize.Height);
				child.Arrange(bounds);
				y += bounds.Height;
			}
			y += margin.Bottom;

			// Use full width, but no more than available height
			return finalSize;
		}

		/// <summary>Returns the layout behavior of the specified child.</summary>
		private static BarGalleryItemLayoutBehavior GetItemLayoutBehavior(Control? child)
		{
			if (child is BarGalleryItem galleryItem)
				return galleryItem.LayoutBehavior;

			if (child is GroupItem)
				return BarGalleryItemLayoutBehavior.MenuItem;
			
			return BarGalleryItemLayoutBehavior.Default;
		}

		/// <summary>Returns the column count based on available size, count, and configured properties.</summary>
		private int GetColumnCount(Size childConstraint, int maxColumnCount, double maxItemWidth, double columnSpacing)
		{
			var result = double.IsPositiveInfinity(childConstraint.Width) ? this.MinColumnCount : maxColumnCount;
			if (double.IsPositiveInfinity(childConstraint.Width))
			{
				var requestedMinGalleryWidth = this.ParentMenuGallery?.GetResolvedGalleryMinWidth();
				if (requestedMinGalleryWidth > 0)
				{
					var countForPreferredMinWidth = (int?)((requestedMinGalleryWidth + columnSpacing) / (maxItemWidth + columnSpacing)) ?? 0;
					result = Math.Max(result, countForPreferredMinWidth);
				}
				result = Math.Min(result, maxColumnCount);
			}
			if (!double.IsPositiveInfinity(childConstraint.Width))
			{
				var margin = this.GetBoundsMargin(columnSpacing);
				result = Math.Min(result, (int)((Math.Max(0, childConstraint.Width - margin.Left - margin.Right) + columnSpacing) / (maxItemWidth + columnSpacing)));
			}
			result = Math.Max(this.MinColumnCount, Math.Min(result, this.MaxColumnCount));
			return result;
		}

		/// <summary>Provides a normalized bounds margin using resolved padding and item spacing.</summary>
		private Thickness GetBoundsMargin(double itemSpacing)
		{
			var parent = this.ParentMenuGallery;
			var resolvedThickness = parent?.Padding ?? default;
			var useMenuItemIndent = parent?.UseMenuItemIndent ?? false;
			
			// Apply a minimum item spacing to the specified bounds
			return new Thickness(
				Math.Max(0, useMenuItemIndent ? 0 : Math.Max(itemSpacing, resolvedThickness.Left)),
				Math.Max(0, Math.Max(itemSpacing, resolvedThickness.Top)),
				Math.Max(0, useMenuItemIndent ? 0 : Math.Max(itemSpacing, resolvedThickness.Right)),
				Math.Max(0, Math.Max(itemSpacing, resolvedThickness.Bottom)));
		}

		/// <summary>Returns the vertical spacing used for a group separator.</summary>
		private static double GetGroupVerticalSpacing(Control child, double itemSpacing)
		{
			var itemLayoutBehavior = BarGalleryItemLayoutBehavior.Default;
			if (child is BarGalleryItem galleryItem)
				itemLayoutBehavior = galleryItem.LayoutBehavior;
			return itemLayoutBehavior switch
			{
				BarGalleryItemLayoutBehavior.Default => itemSpacing,
				BarGalleryItemLayoutBehavior.GroupStart => itemSpacing * 3,
				_ => 0d
			};
		}

		/// <summary>Returns a value that indicates whether the specified item layout behavior is for a gallery item.</summary>
		private bool IsGalleryItem(BarGalleryItemLayoutBehavior itemLayoutBehavior) => !this.GetIsMenuItem(itemLayoutBehavior);

		/// <summary>Returns a value that indicates whether the specified item layout behavior is for a menu item, or the gallery uses menu item appearance.</summary>
		private bool GetIsMenuItem(BarGalleryItemLayoutBehavior itemLayoutBehavior)
		{
			if (itemLayoutBehavior == BarGalleryItemLayoutBehavior.MenuItem)
				return true;

			if (this.ParentMenuGallery?.UseMenuItemAppearance == true)
				return true;

			return false;
		}

		/// <summary>Returns a value indicating whether the layout behavior has changed from a gallery item to a non-gallery item or vice versa.</summary>
		private bool HasLayoutBehaviorChanged(BarGalleryItemLayoutBehavior? lastItemLayoutBehavior, BarGalleryItemLayoutBehavior itemLayoutBehavior)
		{
			if (lastItemLayoutBehavior is { } value)
				return this.GetIsMenuItem(value) != this.GetIsMenuItem(itemLayoutBehavior);
			return false;
		}

		/// <summary>Arranges elements in a new position within the available space.</summary>
		/// <param name="finalSize">The available space the element must use for arrangement.</param>
		/// <returns>The actual arrange bounds within the available space.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			if (this.IsFullWidthLayout)
				return this.ArrangeInResizableLayoutPanel(finalSize);

			return this.ArrangeInNonCustomLayoutPanel(finalSize);
		}

		/// <summary>Measures possible resizing for elements.</summary>
		/// <param name="constraint">The available space the element can use for measure.</param>
		/// <returns>The measured element's desired size after applying constraint.</returns>
		protected override Size MeasureOverride(Size constraint)
		{
			if (this.ParentMenuGallery?.HasRequestedSize != true)
				constraint = constraint.WithWidth(double.PositiveInfinity);

			return this.IsFullWidthLayout ? this.MeasureForResizableLayoutPanel(constraint) : this.MeasureForNonCustomLayoutPanel(constraint);
		}

		/// <summary>Measures possible resizing for non-custom layout panels.</summary>
		private Size MeasureForNonCustomLayoutPanel(Size constraint)
		{
			var parent = this.ParentMenuGallery;
			var minItemWidth = Math.Max(0, parent?.MinItemWidth ?? 0);
			var minItemHeight = Math.Max(0, parent?.MinItemHeight ?? 0);
			var maxWidth = (double)0;
			var itemSpacing = this.ItemSpacing;
			var margin = this.GetBoundsMargin(itemSpacing);
			var itemInRowCount = 0;
			var maxColumnCount = 0;
			var children = this.Children.Where(c => c.IsVisible).ToArray();
			foreach (var child in children)
			{
				var itemLayoutBehavior = BarMenuGalleryPanel.GetItemLayoutBehavior(child);
				if (this.GetIsMenuItem(itemLayoutBehavior))
				{
					// Measure and capture max width in menu item layout relative to available width
					child.Measure(new Size(constraint.Width, double.PositiveInfinity));
					maxWidth = Math.Max(maxWidth, Math.Round(child.DesiredSize.Width, MidpointRounding.AwayFromZero));
					maxColumnCount = Math.Max(maxColumnCount, itemInRowCount);
					itemInRowCount = 0;
				}
				else
				{
					// Measure to compute desired size
					child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

					// Keep track of max sizes since all elements will be sized consistently
					minItemWidth = Math.Max(minItemWidth, Math.Round(child.DesiredSize.Width, MidpointRounding.AwayFromZero));
					minItemHeight = Math.Max(minItemHeight, Math.Round(child.DesiredSize.Height, MidpointRounding.AwayFromZero));
					itemInRowCount++;
				}
			}

			// Ensure that minimums are assigned
			minItemWidth = Math.Max(16, minItemWidth);

			// Cache double-rounded size for child arrangement
			this.itemSize = new Size(minItemWidth, minItemHeight);

			// Capture current item count in row
			maxColumnCount = Math.Max(maxColumnCount, itemInRowCount);

			// Compute the number of columns, from 1 column minimum up to max count
			var columnCount = this.GetColumnCount(constraint, maxColumnCount, minItemWidth, itemSpacing);

			// Compute width based on columns
			var width = margin.Left + (columnCount * minItemWidth) + (Math.Max(0, columnCount - 1) * itemSpacing) + margin.Right;
			width = Math.Round(Math.Max(width, maxWidth), MidpointRounding.AwayFromZero);

			// Track minimum size of resizable panel since this element is aware of content
			if (double.IsPositiveInfinity(constraint.Width))
			{
				if (this.FindAncestorOfType<BarMenuGalleryResizablePanel>() is { } resizablePanel)
					resizablePanel.MinimumMeasureWidth = Math.Max(resizablePanel.MinimumMeasureWidth, width);
			}

			// Compute height based on desired size
			var y = (double)0;
			var groupSeparatorCount = 0;
			var separatorInRowCount = 0;
			BarGalleryItemLayoutBehavior? lastItemLayoutBehavior = null;
			foreach (var child in children)
			{
				// Add extra space for layout group changes
				var childItemLayoutBehavior = BarMenuGalleryPanel.GetItemLayoutBehavior(child);
				if (this.HasLayoutBehaviorChanged(lastItemLayoutBehavior, childItemLayoutBehavior))
					y += itemSpacing;
				lastItemLayoutBehavior = childItemLayoutBehavior;

				if (this.GetIsMenuItem(childItemLayoutBehavior))
				{
					// Move to the next line if partially placed in a gallery row
					if (separatorInRowCount > 0)
						y += minItemHeight;

					// Add extra space between groups
					if (child is GroupItem)
					{
						if (groupSeparatorCount++ > 0)
							y += 3;
					}

					// Add desired menu item height
					separatorInRowCount = 0;
					y += Math.Round(child.DesiredSize.Height, MidpointRounding.AwayFromZero);
				}
				else
				{
					if (separatorInRowCount++ > 0)
					{
						if ((columnCount == 1) || ((separatorInRowCount % columnCount) == 1))
							y += BarMenuGalleryPanel.GetGroupVerticalSpacing(child, itemSpacing) + minItemHeight;
					}
				}
			}

			// Add another row height
			if (separatorInRowCount > 0)
				y += minItemHeight;
			y = Math.Round(y, MidpointRounding.AwayFromZero);

			// Add margins
			var firstIsMenuItemAppearance = this.GetIsMenuItem(BarMenuGalleryPanel.GetItemLayoutBehavior(children.FirstOrDefault()));
			var lastIsMenuItemAppearance = this.GetIsMenuItem(BarMenuGalleryPanel.GetItemLayoutBehavior(children.LastOrDefault()));
			y += (firstIsMenuItemAppearance ? 0 : margin.Top) + (lastIsMenuItemAppearance ? 0 : margin.Bottom);

			// Use computed width, but no more than available width
			if (!double.IsPositiveInfinity(constraint.Width))
				width = Math.Min(constraint.Width, width);

			// Use computed height, but no more than available height
			if (!double.IsPositiveInfinity(constraint.Height))
				y = Math.Min(constraint.Height, y);

			return new Size(width, y);
		}

		/// <summary>Measures possible resizing for resizable panels.</summary>
		private Size MeasureForResizableLayoutPanel(Size constraint)
		{
			var parent = this.ParentMenuGallery;
			var minItemWidth = Math.Max(0, parent?.MinItemWidth ?? 0);
			var minItemHeight = Math.Max(0, parent?.MinItemHeight ?? 0);
			var maxWidth = (double)0;
			var maxHeight = (double)0;
			var itemSpacing = this.ItemSpacing;
			var margin = this.GetBoundsMargin(itemSpacing);
			var groupSeparatorCount = 0;
			var menuItemCount = 0;
			foreach (var child in this.Children.Where(c => c.IsVisible))
			{
				var itemLayoutBehavior = BarMenuGalleryPanel.GetItemLayoutBehavior(child);

				// Add extra space for layout group changes and gallery item changes
				if ((menuItemCount++ > 0) && this.IsGalleryItem(itemLayoutBehavior))
				{
					maxHeight += itemSpacing;
				}

				// Add extra space between groups
				if (child is GroupItem)
				{
					if (groupSeparatorCount++ > 0)
					{
						maxHeight += 3;
					}
				}

				// Measure to compute desired size
				child.Measure(constraint);

				// Keep track of max sizes since all elements will be sized consistently
				minItemWidth = Math.Max(minItemWidth, Math.Round(child.DesiredSize.Width, MidpointRounding.AwayFromZero));
				minItemHeight = Math.Max(minItemHeight, Math.Round(child.DesiredSize.Height, MidpointRounding.AwayFromZero));
				maxWidth = Math.Max(maxWidth, child.DesiredSize.Width);
				maxHeight += child.DesiredSize.Height;
			}

			// Cache double-rounded size for child arrangement
			this.itemSize = new Size(minItemWidth, minItemHeight);

			// Compute width based on desired size
			var width = margin.Left + maxWidth + margin.Right;
			width = Math.Round(width, MidpointRounding.AwayFromZero);

			// Compute height based on desired size
			var height = margin.Top + maxHeight + margin.Bottom;
			height = Math.Round(height, MidpointRounding.AwayFromZero);

			// Use computed width, but no more than available width
			if (!double.IsPositiveInfinity(constraint.Width))
				width = Math.Min(constraint.Width, width);

			// Use computed height, but no more than available height
			if (!double.IsPositiveInfinity(constraint.Height))
				height = Math.Min(constraint.Height, height);

			return new Size(width, height);
		}

		/// <summary>Gets the minimum number of columns that can appear in a gallery layout.</summary>
		private int MinColumnCount => Math.Max(1, this.ParentMenuGallery?.MinColumnCount ?? 1);

		/// <summary>Gets the parent <see cref="BarMenuGallery"/> owner.</summary>
		private BarMenuGallery? ParentMenuGallery => this.FindAncestorOfType<BarMenuGallery>();

		/// <summary>Gets whether items are laid out in a single full-width column.</summary>
		private bool IsFullWidthLayout => this.MaxColumnCount == 1;
	}
}
