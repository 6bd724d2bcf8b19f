using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="Panel"/> that can display items that overflow the markup extent of the panel.
/// </summary>
public class OverflowingItemsControlPanel : OverflowingItemsControlPanelBase, IOrientedElement {
	/// <summary>
	/// Discovers and returns the <see cref="IOverflowingBarItemsControl"/> that is associated with this panel.
	/// </summary>
	private IOverflowingBarItemsControl? OverflowingBarItemsControl => this.ItemsControl as IOverflowingBarItemsControl;

	/// <summary>
	/// Identifies the <see cref="ItemSpacing"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ItemSpacingProperty = AvaloniaProperty.Register<OverflowingItemsControlPanel, double>(nameof(ItemSpacing), 0d);

	/// <summary>
	/// Identifies the <see cref="Orientation"/> property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<OverflowingItemsControlPanel, Orientation>(nameof(Orientation), Orientation.Horizontal);

	/// <summary>
	/// Called when properties update on this panel that could impact appearance or size.
	/// </summary>
	private void UpdateFromItemsControl() {
		var itemsControl = this.OverflowingBarItemsControl;
		this.Orientation = itemsControl?.Orientation ?? Orientation.Horizontal;
		this.ItemSpacing = itemsControl?.ItemSpacing ?? 0;

		if (itemsControl?.OverflowPanel is OverflowingItemsControlOverflowPanel overflowPanel)
			overflowPanel.ItemSpacing = this.ItemSpacing;
	}

	/// <summary>
	/// Updates a child element to use the <see cref="ItemsControlVariantExtensions.GetVariantSize"/> attached property for the <see cref="ItemVariantProperties.SizeProperty"/> property.
	/// </summary>
	/// <param name="childElement">The child <see cref="Control"/> to update.</param>
	protected virtual void ApplyVariantSize(Control childElement) {
	}

	/// <summary>
	/// When implemented in a derived class, returns class <see cref="Size"/> when arranging its child elements.
	/// </summary>
	/// <param name="finalSize">The final area within the parent that this element should use to arrange itself and its children.</param>
	/// <returns>
	/// A <see cref="Size"/> that represents the arranged size of this element and its child elements.
	/// </returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var currentOffset = default(double);
		var index = default(int);
		foreach (var child in this.Children) {
			if (child.IsVisible) {
				if (index++ > 0)
					currentOffset += this.ItemSpacing;

				var arrangeRect = this.CreateRect(currentOffset, 0, this.GetSizeExtent(child.DesiredSize), this.GetSizeAscent(finalSize));
				child.Arrange(arrangeRect);

				currentOffset += this.GetSizeExtent(child.DesiredSize);
			}
		}

		return finalSize;
	}

	/// <summary>
	/// Returns the navigable control for a specified direction.
	/// </summary>
	/// <param name="direction">A <see cref="NavigationDirection"/>.</param>
	/// <param name="from">An <see cref="IInputElement"/>.</param>
	/// <param name="wrap">Whether to wrap when moving.</param>
	/// <returns>
	/// An <see cref="IInputElement"/> that represents the container for the specified directional key.
	/// </returns>
	protected override IInputElement? GetControl(NavigationDirection direction, IInputElement? from, bool wrap) {
		return this.GetControlInDirectionForOrientedPanel(direction, from, wrap);
	}

	/// <summary>
	/// Gets or sets the space between each item.
	/// </summary>
	/// <value>The space between each item.  The default is 0.</value>
	public double ItemSpacing {
		get => this.GetValue(OverflowingItemsControlPanel.ItemSpacingProperty);
		set => this.SetValue(OverflowingItemsControlPanel.ItemSpacingProperty, value);
	}

	/// <summary>
	/// Measures the size in layout required by child elements and determines a size for the <see cref="Panel"/>-derived object.
	/// </summary>
	/// <param name="availableSize">The available size that parent elements can give to the child elements.</param>
	/// <returns>
	/// The desired size of this element in layout.
	/// </returns>
	protected override Size MeasureOverride(Size availableSize) {
		this.UpdateFromItemsControl();

		var availableWidth = this.GetSizeExtent(availableSize);
		var finalWidth = default(double);
		var finalHeight = default(double);
		var isOverflowing = default(bool);
		var isInVerticalOrientationOverflowing = default(bool);
		var orientation = this.Orientation;
		var isVertical = (orientation == Orientation.Vertical);
		var itemsControl = this.OverflowingBarItemsControl;
		var overflowPanel = itemsControl?.OverflowPanel;
		this.RealizeAllContainers();

		if ((itemsControl != null) && (overflowPanel != null)) {
			var visibleItemCount = default(int);
			var overflowedItemCount = default(int);
			var canSeparatorsBeVisible = false;
			var lastVisibleItemChild = default(Control);

			var realizedChildren = this.GetRealizedContainers();
			if (realizedChildren != null) {
				foreach (var child in realizedChildren) {
					// Update item size, which can have been overridden by an OverflowingItemsControlPanel or OverflowingDockPanel subclass
					this.ApplyVariantSize(child);

					// Update item layout orientation
					BarControlService.SetItemLayoutOrientation(child, orientation);

					var isOverflowed = isInVerticalOrientationOverflowing || (isVertical && !BarControlService.GetIsVerticalLayoutOrientationSupported(child));
					child.Measure(this.CreateSize(double.PositiveInfinity, this.GetSizeAscent(availableSize)));
					var childExtent = this.GetSizeExtent(child.DesiredSize);

					// A separator before any visible item, or after an overflowed one, goes to the overflow panel
					if (!canSeparatorsBeVisible && (child is Separator))
						isOverflowed = true;

					// Check if we need to overflow this child yet
					if (!isOverflowed) {
						var isSeparator = (child is Separator);
						
						// Check if the item should be moved to overflow, either because it won't fit or because choosing to include it
						//   will create sequential separators
						if ((finalWidth + (visibleItemCount > 0 ? this.ItemSpacing : 0) + childExtent > availableWidth)) {
							isInVerticalOrientationOverflowing = true;
							isOverflowed = true;
							isSeparator = true;
						}

						// If adding this item, which is a separator, will result in sequential visible separators,
						//   move the previous item to the overflow panel and reset our width to what it would have been without it
						if (isSeparator && (lastVisibleItemChild is Separator)) {
							finalWidth = Math.Max(0, finalWidth - this.GetSizeExtent(lastVisibleItemChild.DesiredSize));
							lastVisibleItemChild.Measure(this.CreateSize(0, this.GetSizeAscent(availableSize)));
						}
					}

					isOverflowing |= isOverflowed;

					// Move to appropriate panel
					if (!isOverflowed) {
						this.MoveChildToThisPanel(visibleItemCount++, child);

						if (visibleItemCount > 1)
							finalWidth += this.ItemSpacing;
						finalWidth += childExtent;
						finalHeight = Math.Max(finalHeight, this.GetSizeAscent(child.DesiredSize));

						lastVisibleItemChild = child;
					}
					else {
						this.MoveChildToOverflowPanel(overflowedItemCount++, child);

						// If we're vertical, reset it to be horizontal so the column width is calculated properly
						if (orientation != Orientation.Horizontal) {
							BarControlService.SetItemLayoutOrientation(child, Orientation.Horizontal);
							child.Measure(this.CreateSize(double.PositiveInfinity, this.GetSizeAscent(availableSize)));
						}
					}

					canSeparatorsBeVisible = !isOverflowed;
				}
			}

			var itemsControl2 = this.ItemsControl;
			if (itemsControl2 != null)
				OverflowingItemsControlPanelBase.SetOverflowedItemCount(itemsControl2, overflowedItemCount);

			if (isOverflowing)
				finalWidth += this.ItemSpacing;
		}

		return this.CreateSize(finalWidth, finalHeight);
	}

	/// <summary>
	/// Gets or sets the orientation.
	/// </summary>
	/// <value>The orientation.  The default is <see cref="Orientation.Horizontal"/>.</value>
	public Orientation Orientation {
		get => this.GetValue(OverflowingItemsControlPanel.OrientationProperty);
		private set => this.SetValue(OverflowingItemsControlPanel.OrientationProperty, value);
	}
}
