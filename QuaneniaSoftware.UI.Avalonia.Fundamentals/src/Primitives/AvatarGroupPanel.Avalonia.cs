using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a special panel that provides a logical inline arrangement/order of Avatar controls.
/// </summary>
public class AvatarGroupPanel : OverflowingItemsControlPanelBase, IOrientedElement {

	/// <summary>
	/// Gets the orientation that affects child arrangement.
	/// </summary>
	public Orientation Orientation => ItemsControl?.Orientation ?? Orientation.Horizontal;

	private new AvatarGroup? ItemsControl =>
		base.ItemsControl as AvatarGroup;

	private double ItemLength => ItemsControl?.ItemLength ?? AvatarGroup.ItemLengthProperty.GetDefaultValue(typeof(AvatarGroup));

	private int MaxInlineCount => ItemsControl?.MaxInlineCount ?? AvatarGroup.MaxInlineCountProperty.GetDefaultValue(typeof(AvatarGroup));

	private double OverlapPercentage => Math.Min(1.0, ItemsControl?.OverlapPercentage ?? AvatarGroup.OverlapPercentageProperty.GetDefaultValue(typeof(AvatarGroup)));

	private IList<Control> RealizedChildren =>
		GetRealizedContainers()
			?.Where(c => c.IsVisible)
			.ToArray() ?? Array.Empty<Control>();


	/// <summary>
	/// Positions the child controls and determines the size of the panel.
	/// </summary>
	/// <returns>
	/// The actual computed size that the object took for the arrange pass.
	/// </returns>
	/// <param name="finalSize">The final arrange size.</param>
	protected override Size ArrangeOverride(Size finalSize) {
		var offset = 0.0;
		var panelAscent = this.GetSizeAscent(finalSize);
		var itemLength = ItemLength;
		var index = 0;
		foreach (var c in Children.Where(c => c.IsVisible)) {
			if (index > 0)
				offset -= itemLength * OverlapPercentage;
			c.Arrange(this.CreateRect(offset, (panelAscent - itemLength) / 2, itemLength, itemLength));
			offset += itemLength;
			index++;
		}
		return this.CreateSize(offset, panelAscent);
	}

	/// <summary>
	/// Returns the next <see cref="Control"/> control based on the direction provided from a specified <c>from</c> control.
	/// </summary>
	/// <param name="direction">The navigation direction.</param>
	/// <param name="from">The control from which navigation begins.</param>
	/// <param name="wrap">True to wrap navigation as one unit; otherwise, false.</param>
	/// <returns>
	/// The next control, if found; otherwise, <c>null</c>.
	/// </returns>
	protected override IInputElement? GetControl(NavigationDirection direction, IInputElement? from, bool wrap) {
		var itemCount = Children.Count;
		var fromControl = from as Control;
		if ((itemCount == 0) || ((fromControl == null) && (direction != NavigationDirection.First)))
			return null;

		var isHorizontal = (Orientation == Orientation.Horizontal);
		var initialIndex = Math.Min(itemCount - 1, fromControl != null ? this.IndexFromContainer(fromControl) : -1);
		var index = initialIndex;

		switch (direction) {
			case NavigationDirection.First:
				index = 0;
				break;
			case NavigationDirection.Last:
				index = itemCount - 1;
				break;
			case NavigationDirection.Next:
				index++;
				break;
			case NavigationDirection.Previous:
				index--;
				break;

			case NavigationDirection.Left:
				if (isHorizontal)
					index--;
				break;
			case NavigationDirection.Right:
				if (isHorizontal)
					index++;
				break;
			case NavigationDirection.Up:
				if (!isHorizontal)
					index--;
				break;
			case NavigationDirection.Down:
				if (!isHorizontal)
					index++;
				break;

			default:
				return null;
		}

		if (initialIndex == index)
			return from;
		else {
			// Wrap
			if (wrap) {
				if (index < 0)
					index = itemCount - 1;
				else if (index >= itemCount)
					index = 0;
			}

			return ScrollIntoView(index);
		}
	}

	/// <summary>
	/// Measures the control.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size of the control.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		var offset = 0.0;
		var itemLength = ItemLength;
		var measureSize = new Size(itemLength, itemLength);
		var overlapSize = itemLength * OverlapPercentage;
		var availableExtentSize = this.GetSizeExtent(availableSize);

		RealizeAllContainers();
		var isOverflowSupported = IsOverflowSupported;
		var isOverflowed = (isOverflowSupported && (itemLength > availableExtentSize));

		var maxInlineCount = MaxInlineCount;
		var inlinedIndex = 0;
		var overflowedIndex = 0;
		var children = RealizedChildren;
		for (var i = 0; i < children.Count; i++) {
			var c = children[i];
			c.Measure(measureSize);

			// Determine if overflow
			if (!isOverflowed) {
				var isAboveMaxInlineCount = (i >= maxInlineCount);
				var overflowed = (offset - (i > 0 ? overlapSize : 0) + itemLength > availableExtentSize);
				isOverflowed = isAboveMaxInlineCount || (isOverflowSupported && overflowed);

				// Look ahead to see if it's necessary to show the overflow button
				if (isOverflowSupported && !isOverflowed)
					if ((offset - (i > 0 ? overlapSize : 0) + itemLength - overlapSize + itemLength) > availableExtentSize)
						if (i < children.Count - 1) // Don't let overflow display just because last item doesn't fit, but we show the overflow with "+1" button context
							isOverflowed = true;

				if (!isOverflowed) {
					MoveChildToThisPanel(inlinedIndex++, c);
					offset += (i > 0 ? -overlapSize : 0) + itemLength;
				}
			}

			if (isOverflowed) {
				MoveChildToOverflowPanel(overflowedIndex++, c);
				continue;
			}
		}

		// Don't allow overflow button to take up space for an extra avatar
		if ((IsOverflowSupported) && (isOverflowed) && (offset > 0))
			offset = Math.Max(0, offset - overlapSize);

		var itemsControl = base.ItemsControl;
		if (itemsControl != null)
			SetOverflowedItemCount(itemsControl, overflowedIndex);

		return this.CreateSize(offset, itemLength);
	}
}
