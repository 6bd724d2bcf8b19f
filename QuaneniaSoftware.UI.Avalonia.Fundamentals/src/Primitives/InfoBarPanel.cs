/*
 * Lays out the parts of an InfoBar template (icon, close button, title, message, action and
 * content) on a single row when they fit, or as a stacked column otherwise. MeasureOverride finds
 * the parts by name among the visible children, derives first-line offsets that vertically centre
 * the icon and close button against the title or message, and stores them in fields. It then
 * records the wrap decision on the owning InfoBar. ArrangeOverride reads that decision back and
 * uses the stored offsets, so a measure pass must precede each arrange. When the templated parent
 * is not an InfoBar, the panel always arranges unwrapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Extensions;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>Represents a panel used by the template for a <see cref="InfoBar"/>.</summary>
public class InfoBarPanel : Panel
{
	/// <summary>
	/// Identifies the <see cref="HorizontalSpacing"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> HorizontalSpacingProperty = AvaloniaProperty.Register<InfoBarPanel, double>(
		nameof(HorizontalSpacing),
		10);

	/// <summary>
	/// Identifies the <see cref="VerticalSpacing"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> VerticalSpacingProperty = AvaloniaProperty.Register<InfoBarPanel, double>(
		nameof(VerticalSpacing),
		10);

	/// <summary>
	/// Cached by MeasureOverride from the owning InfoBar's Padding, or an empty Thickness when
	/// there is no InfoBar owner.
	/// </summary>
	private Thickness containerPadding;
	/// <summary>
	/// Top offset that centres the icon within heightMessage on the first line.
	/// </summary>
	private double iconMessageCenter;
	private double iconMessageTop;
	/// <summary>
	/// Height of the first line: the tallest of the icon, close button and title-or-message,
	/// rounded in ceiling mode.
	/// </summary>
	private double heightMessage;
	/// <summary>
	/// Top offset that centres the close button within heightMessage; iconMessageTop adds the
	/// container's top padding to it.
	/// </summary>
	private double messageCenter;
	/// <summary>
	/// Top offset that centres the title or message within heightMessage, reused in the wrapped
	/// layout.
	/// </summary>
	private double spacingBetweenIconAndMessage;
	/// <summary>
	/// Part references that GetElementsFromVisualTree resets and reassigns at the start of every
	/// measure and arrange pass.
	/// </summary>
	private Control? iconPresenter;
	private Control? closeButton;
	private Control? titleElement;
	private Control? messageElement;
	private Control? actionPresenter;
	private Control? contentPresenter;

	static InfoBarPanel()
	{
		// Changing either spacing invalidates measure, because both feed the single-line width and
		// the stacked heights.
		AffectsMeasure<InfoBarPanel>(HorizontalSpacingProperty, VerticalSpacingProperty);
	}

	/// <summary>
	/// Gets or sets whether the owning info bar is wrapped.
	/// </summary>
	private bool IsWrapped
	{
		// Without an InfoBar owner this reads false, and the setter discards writes.
		get => TemplatedParent is InfoBar ib && ib.IsWrapped;

		set
		{
			if (TemplatedParent is InfoBar ib)
				ib.IsWrapped = value;
		}
	}

	/// <summary>
	/// Gets the horizontal spacing.
	/// </summary>
	public double HorizontalSpacing => GetValue(HorizontalSpacingProperty);

	/// <summary>
	/// Gets the vertical spacing.
	/// </summary>
	public double VerticalSpacing => GetValue(VerticalSpacingProperty);

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize)
	{
		GetElementsFromVisualTree();

		// IsWrapped was written by the last MeasureOverride, so the arrange mode follows that
		// measure's fit decision.
		return IsWrapped
			? ArrangeWrapped(finalSize)
			: ArrangeNotWrapped(finalSize);
	}

	private Size ArrangeNotWrapped(Size availableSize)
	{
		var orderedElements = new Control?[] {
			titleElement,
			messageElement,
			actionPresenter
		};

		// The row height is the tallest desired height among the five row parts, but never less
		// than heightMessage; each part is centred vertically in it.
		var itemHeight = Math.Max(heightMessage, orderedElements.Concat(new Control?[] {
			iconPresenter,
			closeButton
		}).Select(x => x?.DesiredSize.Height ?? 0).Max());
		// Only the last present of title, message and action stretches to fill the row, so it
		// absorbs any extra width.
		var lastElement = orderedElements.LastOrDefault(x => x is not null);
		var iconPresenterSize = iconPresenter?.DesiredSize ?? new();
		var currentLeft = 0d;

		// Arrange the icon
		if (iconPresenterSize.Width > 0)
		{
			var top = (itemHeight - iconPresenterSize.Height) / 2;
			iconPresenter?.Arrange(new Rect(0, top, iconPresenterSize.Width, iconPresenterSize.Height));
			currentLeft += iconPresenterSize.Width + containerPadding.Left;
		}

		// Arrange the close button
		var closeButtonSize = closeButton?.DesiredSize ?? new Size();
		var currentRight = availableSize.Width;
		if (closeButtonSize.Width > 0)
		{
			// The close button is inset from the right edge by iconMessageTop, so the gap on its
			// right equals its top offset plus the top padding.
			var rightPosition = availableSize.Width - closeButtonSize.Width - iconMessageTop;
			var top = (itemHeight - closeButtonSize.Height) / 2;
			closeButton?.Arrange(new Rect(rightPosition, top, closeButtonSize.Width, closeButtonSize.Height));
			currentRight = rightPosition - containerPadding.Right;
		}

		// Arrange each element
		var left = currentLeft;
		foreach (var element in orderedElements)
		{
			if (element is null)
				continue;

			var desiredSize = element.DesiredSize;
			var top = (itemHeight - desiredSize.Height) / 2;
			var isLastElement = ReferenceEquals(element, lastElement);
			// Example: currentRight 260, left 150 when the action is last gives the action a width
			// of 110, whatever its desired width.
			var width = ReferenceEquals(element, lastElement)
				? currentRight - left
				: desiredSize.Width;

			element.Arrange(new Rect(left, top, width, desiredSize.Height));
			var spacing = isLastElement ? 0 : HorizontalSpacing;
			left += width + spacing;
		}

		// Arrange the content
		if (contentPresenter is not null)
		{
			// The content sits below the row and spans from the icon's right side to the close
			// button's left side, not including the padding gaps.
			var width = Math.Max(0, currentRight - currentLeft);
			contentPresenter.Arrange(new Rect(currentLeft, itemHeight + VerticalSpacing, width, contentPresenter.DesiredSize.Height));
		}

		return availableSize;
	}

	private Size ArrangeWrapped(Size availableSize)
	{
		var elements = new Control?[] {
			titleElement,
			messageElement,
			actionPresenter,
			contentPresenter
		};

		// The first present part shares the first line with the icon and close button, and any
		// later parts stack beneath it.
		var centeredElement = elements.FirstOrDefault(x => x is not null);

		var itemHeight = heightMessage;
		var iconPresenterSize = iconPresenter?.DesiredSize ?? new();
		var currentLeft = 0d;

		// Arrange the icon
		if (iconPresenterSize.Width > 0)
		{
			// Unlike the single-row layout, the icon and close button use the first-line offsets
			// from measure rather than centring in itemHeight.
			iconPresenter!.Arrange(new Rect(0, iconMessageCenter, iconPresenterSize.Width, iconPresenterSize.Height));
			itemHeight = Math.Max(itemHeight, iconPresenterSize.Height + iconMessageCenter);
			currentLeft += iconPresenterSize.Width + containerPadding.Left;
		}

		// Arrange the close button
		var closeButtonSize = closeButton?.DesiredSize ?? new Size();
		var currentRight = availableSize.Width;
		if (closeButtonSize.Width > 0)
		{
			var rightPosition = availableSize.Width - closeButtonSize.Width - iconMessageTop;
			closeButton!.Arrange(new Rect(rightPosition, messageCenter, closeButtonSize.Width, closeButtonSize.Height));
			itemHeight = Math.Max(itemHeight, closeButtonSize.Height + messageCenter);
			// This subtraction matches rightPosition minus the right padding, so the column ends
			// where the single-row layout's elements would.
			currentRight -= (closeButtonSize.Width + containerPadding.Right + iconMessageTop);
		}

		// Arrange the title, message, action, and content
		var width = Math.Max(0, currentRight - currentLeft);
		if (centeredElement is not null)
		{
			var desiredSize = centeredElement.DesiredSize;
			// Only title or message text is offset to centre against the first line; an action or
			// content that starts the column is placed at the top.
			var spacing = ReferenceEquals(centeredElement, titleElement) || ReferenceEquals(centeredElement, messageElement)
				? spacingBetweenIconAndMessage
				: 0;

			centeredElement.Arrange(new Rect(currentLeft, spacing, width, desiredSize.Height));
			itemHeight = Math.Max(itemHeight, desiredSize.Height + spacing);
		}

		// Arrange additional elements
		var top = itemHeight + VerticalSpacing;
		// The centring offset is taken back out so the gap below the first line stays
		// VerticalSpacing.
		if (ReferenceEquals(centeredElement, titleElement) || ReferenceEquals(centeredElement, messageElement))
			top -= spacingBetweenIconAndMessage;

		foreach (var element in elements)
		{
			if (element is null || ReferenceEquals(element, centeredElement))
				continue;

			var desiredSize = element.DesiredSize;
			element.Arrange(new Rect(currentLeft, top, width, desiredSize.Height));
			top += desiredSize.Height + VerticalSpacing;
		}

		return availableSize;
	}

	/// <summary>
	/// Gets a list of child <see cref="Control"/>s from the Visual Tree.
	/// </summary>
	private List<Control?> GetElementsFromVisualTree()
	{
		iconPresenter = null;
		closeButton = null;
		titleElement = null;
		messageElement = null;
		actionPresenter = null;
		contentPresenter = null;

		// Hidden children are skipped, so their part stays null and the layout closes up around
		// it. If two children share a name, the later one wins.
		foreach (var o in Children.Where(x => x.IsVisible))
		{
            var element = o as Control;
            var name = o.Name;
            switch (name)
            {
                case "PART_IconPresenter":
                    iconPresenter = element;
                    break;

                case "PART_CloseButton":
                    closeButton = element;
                    break;

                case "PART_TitleElement":
                    titleElement = element;
                    break;

                case "PART_MessageElement":
                    messageElement = element;
                    break;

                case "PART_ActionPresenter":
                    actionPresenter = element;
                    break;

                case "PART_ContentPresenter":
                    contentPresenter = element;
                    break;
            }
        }

		// Returns the found parts in a fixed order, with missing or hidden parts dropped, so
		// callers can measure every part without null checks.
		return new[] { iconPresenter, closeButton, titleElement, messageElement, actionPresenter, contentPresenter }.Where(x => x is not null).ToList();
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize)
	{
		var children = GetElementsFromVisualTree();
		// Padding is read here and then reused by every arrange until the next measure.
		containerPadding = TemplatedParent is InfoBar ib ? ib.Padding : new();
		var titleOrMessage = titleElement ?? messageElement;
		var heightTitleOrMessage = 0d;
		if (titleOrMessage is not null)
		{
			// Measuring the title or message with infinite space gives its natural single-line
			// height, which is then used as the first-line baseline before the parts are measured
			// against the real available size.
			titleOrMessage.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			heightTitleOrMessage = titleOrMessage.DesiredSize.Height;
		}

		// Measure all children
		children.ForEach(x => x!.Measure(availableSize));

		// Get icon and close button heights (title/message has to provide the base)
		var heightIcon = iconPresenter?.DesiredSize.Height ?? 0;
		var heightCloseButton = closeButton?.DesiredSize.Height ?? 0;

		// Center against largest height
		var heightLargestControl = new[] {
			heightIcon,
			heightCloseButton,
			heightTitleOrMessage
		}.Max();

		// Compute message element's height
		heightMessage = heightLargestControl;
		heightMessage = heightMessage.Round(RoundMode.Ceiling);
		// Example: icon 20, close button 32 and title 16 give heightMessage 32, title offset 8,
		// icon offset 6 and close offset 0; iconMessageTop is then 0 plus the top padding.
		spacingBetweenIconAndMessage = (heightMessage - heightTitleOrMessage) / 2;

		// Icon is centered with message element on first line
		iconMessageCenter = (heightMessage - heightIcon) / 2;

		// Close button is centered with message element on first line
		messageCenter = (heightMessage - heightCloseButton) / 2;

		// Offset of the close button from the right edge
		iconMessageTop = messageCenter + containerPadding.Top;

		// Size needed by all children on a single line
		var sizel = ComputeElementsWidthAndHeight(availableSize);

		// Check for out of bounds at the cutoff point
		if (sizel.Width <= availableSize.Width)
		{
			// Not wrapped
			IsWrapped = false;

			return sizel;
		}
		else
		{
			// Wrapped
			IsWrapped = true;

			// Measure children for layouts which don't automatically return proper layout result...
			return GetMeasurementUnwrapped(availableSize);
		}
	}

	/// <summary>
	/// Identifies text or action parts, which are the only ones separated by HorizontalSpacing in a
	/// row.
	/// </summary>
	private bool IsUsableChild(Control? c) => c is not null && !ReferenceEquals(c, iconPresenter) && !ReferenceEquals(c, closeButton);

	/// <summary>
	/// Computes the unwrapped width and height of the elements.
	/// </summary>
	private Size ComputeElementsWidthAndHeight(Size availableSize)
	{
		var computedWidth = 0d;
		// Starting from heightMessage keeps the row at least as tall as the first line, even when
		// every desired height is smaller.
		var computedHeight = heightMessage;
		var children = new[] { iconPresenter, titleElement, messageElement, actionPresenter, closeButton };

		foreach (var element in children)
		{
			if (element is not null)
			{
				var width = element.DesiredSize.Width;
				var height = element.DesiredSize.Height;

				computedWidth += width;
				computedHeight = Math.Max(computedHeight, height);
			}
		}

		// Icon
		var remainingWidth = availableSize.Width;
		if (iconPresenter is not null)
		{
			computedWidth += containerPadding.Left;
			remainingWidth -= iconPresenter.DesiredSize.Width + containerPadding.Left;
		}

		// Close button
		if (closeButton is not null)
		{
			// The close button adds its right padding and its right inset, matching the space
			// taken by ArrangeNotWrapped.
			computedWidth += containerPadding.Right + iconMessageTop;
			remainingWidth -= closeButton.DesiredSize.Width + containerPadding.Right + iconMessageTop;
		}

		// Padding
		var usableChildrenCount = children.Count(c => this.IsUsableChild(c)) - 1;

		// Gaps equal the count of present title, message and action parts minus one; with all
		// three and spacing 10, this adds 20.
		computedWidth += Math.Max(0, usableChildrenCount) * HorizontalSpacing;

		// Content element
		if (contentPresenter is not null)
		{
			// The content is measured against the width left after the icon and close button, with
			// their padding, which is how much width the content gets when arranged.
			contentPresenter.Measure(new Size(remainingWidth.ClampToNonnegative(), double.PositiveInfinity));
			computedHeight += VerticalSpacing + contentPresenter.DesiredSize.Height;
			computedHeight += spacingBetweenIconAndMessage;
		}

		return new Size(computedWidth, computedHeight);
	}

	/// <summary>
	/// Gets the measurement in a wrapped state.
	/// </summary>
	private Size GetMeasurementUnwrapped(Size availableSize)
	{
		// Sizes the stacked layout: every part except the icon and close button is measured at the
		// column width with unbounded height.
		var children = new[] { titleElement, messageElement, actionPresenter, contentPresenter };
		var centeredElement = children.FirstOrDefault(y => y is not null);
		var iconWidth = 0d;
		var closeButtonWidth = 0d;
		if (iconPresenter is not null)
		{
			var presenterDesiredSize = iconPresenter.DesiredSize;
			iconWidth = presenterDesiredSize.Width + containerPadding.Left;
		}

		if (closeButton is not null)
		{
			var presenterDesiredSize = closeButton.DesiredSize;
			closeButtonWidth = presenterDesiredSize.Width + containerPadding.Right + iconMessageTop;
		}

		// Example: available 300, icon 20 plus left padding 12, and close button 32 plus right
		// padding 12 plus inset 4 leave a column 220 wide.
		var measuredWidth = (availableSize.Width - iconWidth - closeButtonWidth).ClampToNonnegative();
		foreach (var element in children)
		{
			if (element is not null)
				element.Measure(new Size(measuredWidth, double.PositiveInfinity));
		}

		// First line
		var measuredHeight = heightMessage;
		// The first line's height is the largest of heightMessage and each first-line part's
		// height plus the top offset it is arranged at.
		foreach (var element in new[] { iconPresenter, centeredElement, closeButton })
		{
			if (element is not null)
			{
				var elemHeight = 0d;
				if (ReferenceEquals(element, iconPresenter))
					elemHeight = iconMessageCenter;
				else if (ReferenceEquals(element, closeButton))
					elemHeight = messageCenter;
				else if (ReferenceEquals(element, titleElement) || ReferenceEquals(element, messageElement))
					elemHeight = spacingBetweenIconAndMessage;

				measuredHeight = Math.Max(measuredHeight, element.DesiredSize.Height + elemHeight);
			}
		}

		// Additional lines
		var presenterHeight = 0d;
		// Each part after the first adds its height plus one VerticalSpacing, matching the step
		// used by ArrangeWrapped.
		foreach (var element in children)
		{
			if (element is not null && !ReferenceEquals(element, centeredElement))
				presenterHeight += VerticalSpacing + element.DesiredSize.Height;
		}

		var totalHeight = measuredHeight + presenterHeight;
		// The width adds back the icon and close allowances, so it equals the available width
		// unless the column was clamped to zero.
		var width = iconWidth + measuredWidth + closeButtonWidth;

		return new Size(width, totalHeight);
	}
}
