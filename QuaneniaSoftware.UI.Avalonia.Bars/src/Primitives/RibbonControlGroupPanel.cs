using System;
using System.ComponentModel;
using System.Linq;

using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the base implementation of a panel that carries the controls in a <see cref="RibbonControlGroup"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonControlGroupPanel : AnimatedPanelBase, IOrientedElement
{
	/// <summary>
	/// Identifies the <c>Orientation</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<global::Avalonia.Layout.Orientation> OrientationProperty =
		AvaloniaProperty.Register<RibbonControlGroupPanel, global::Avalonia.Layout.Orientation>(
			nameof(Orientation),
			global::Avalonia.Layout.Orientation.Horizontal,
			false,
			BindingMode.OneWay);

	private Rect[] arrangedControlBounds;

	/// <summary>
	/// Arranges the children of the panel in a single row.
	/// </summary>
	/// <param name="finalSize">The <see cref="Size"/> that this element should use to arrange its child elements.</param>
	/// <returns>
	/// The actual size that is used after the element is arranged in layout.
	/// </returns>
	private Size ArrangeOverrideDefault(Size finalSize)
	{
		// Determine total control width
		var controlWidth = 0d;
		var count = 0;
		var spacerExtentAfterChild = 0d;
		ISupportsStarSizing starSizer = null;
		foreach (var child in Children)
		{
			if (child.IsVisible)
			{
				// Get the desired size of the child and determine which has the widest spacing areas around the control
				BarsHelper.GetSpacerExtentAroundChild(child, out var spacerExtentBeforeChild, out var tempSpacerExtentAfterChild);
				if (count++ > 0)
					controlWidth += Math.Max(2d, Math.Max(spacerExtentAfterChild, spacerExtentBeforeChild));
				controlWidth += child.DesiredSize.Width;
				spacerExtentAfterChild = tempSpacerExtentAfterChild;

				// Track the first control that supports star sizing
				if (child is ISupportsStarSizing starSize && starSize.IsStarSizingAllowed && starSizer == null)
					starSizer = starSize;
			}
		}

		// Arrange the controls
		var x = 0d;
		count = 0;
		spacerExtentAfterChild = 0d;
		foreach (var child in Children)
		{
			if (child.IsVisible)
			{
				// Get the desired size of the child and determine which has the widest spacing areas around the control
				BarsHelper.GetSpacerExtentAroundChild(child, out var spacerExtentBeforeChild, out var tempSpacerExtentAfterChild);
				if (count++ > 0)
					x += Math.Max(2d, Math.Max(spacerExtentAfterChild, spacerExtentBeforeChild));

				// Position the control
				var bounds = new Rect(
									x,
									(finalSize.Height - child.DesiredSize.Height) / 2d,
									child.DesiredSize.Width,
									child.DesiredSize.Height)
									.Round();

				// Check for special star-size arrangement
				if (ReferenceEquals(starSizer, child))
				{
					var availableWidth = Math.Max(0, finalSize.Width - controlWidth);
					if (availableWidth > 0)
						bounds = bounds.WithWidth(bounds.Width + availableWidth);
				}

				// Arrange control
				ArrangeChildWithAnimation(child, bounds);

				// Update x-position
				x += bounds.Width;
				spacerExtentAfterChild = tempSpacerExtentAfterChild;
			}

			// Arrange the external header
			ArrangeExternalHeader(child, default(Rect));
		}

		return finalSize;
	}

	/// <summary>
	/// Arranges the children of the panel in columns of three.
	/// </summary>
	/// <param name="finalSize">The <see cref="Size"/> that this element should use to arrange its child elements.</param>
	/// <returns>
	/// The actual size that is used after the element is arranged in layout.
	/// </returns>
	private Size ArrangeOverrideVertical(Size finalSize)
	{
		// External header width
		var maxExternalHeaderWidth = GetMaxExternalHeaderWidth();

		// Column/width widths
		var visibleControlCount = Children.Where(e => e.IsVisible).Count();
		this.arrangedControlBounds = new Rect[visibleControlCount];
		var i = 0;
		var controlWidths = new double[visibleControlCount];
		var columnSizes = new Size[(Math.Max(0, visibleControlCount - 1) / 3) + 1];
		foreach (var child in Children)
		{
			if (child.IsVisible)
			{
				var index = i / 3;
				var columnSize = columnSizes[index];

				// Determine width and maintain a control list
				var externalHeaderWidth = GetExternalHeaderWidth(child) > 0 ? maxExternalHeaderWidth : 0;
				controlWidths[i] = externalHeaderWidth;
				columnSize = columnSize.WithWidth(Math.Max(columnSize.Width, externalHeaderWidth + child.DesiredSize.Width));
				if (columnSize.Height > 0)
					columnSize = columnSize.WithHeight(columnSize.Height + 2);
				columnSize = columnSize.WithHeight(columnSize.Height + child.DesiredSize.Height);

				// Assign updated insert into upfront storage
				columnSizes[index] = columnSize;

				++i;
			}
		}

		// Determine total width including column spacing
		var totalWidth = columnSizes.Sum(e => e.Width) + ((columnSizes.Length - 1) * 2);

		// Determine height allocation for each cell
		var cellHeight = (finalSize.Height - 4) / 3d;
		var rowYOffsets = new double[3] { 0, Math.Round((finalSize.Height - cellHeight) / 2d), Math.Round(finalSize.Height - cellHeight) };

		// Actually arrange controls
		i = 0;
		var nextXOffset = 0d;
		var lastColumnIndex = 0;
		var horizAlign = Owner?.HorizontalContentAlignment ?? HorizontalAlignment.Left;
		foreach (var child in Children)
		{
			if (child.IsVisible)
			{
				// Determine position
				var index = i / 3;
				var columnSize = columnSizes[index];
				var columnStart = index * 3;

				// Check for new column
				if (index != lastColumnIndex)
				{
					nextXOffset += columnSizes[lastColumnIndex].Width + 2;
					lastColumnIndex = index;
				}

				// Determine next row position
				var rowIndex = i - columnStart;
				var xOffset = controlWidths[i];
				var yOffset = Math.Ceiling(rowYOffsets[rowIndex] + ((cellHeight - child.DesiredSize.Height) / 2d));
				var controlBounds = new Rect(nextXOffset + xOffset, yOffset, child.DesiredSize.Width, child.DesiredSize.Height);

				// Adjust alignment
				var columnWidth = columnSize.Width - xOffset;
				switch (horizAlign)
				{
					case HorizontalAlignment.Center:
						controlBounds = controlBounds.WithX(controlBounds.X + Math.Floor((columnWidth - controlBounds.Width) / 2));
						break;
					case HorizontalAlignment.Right:
						controlBounds = controlBounds.WithX(controlBounds.X + columnWidth - controlBounds.Width);
						break;
					case HorizontalAlignment.Stretch:
						controlBounds = controlBounds.WithWidth(columnWidth);
						break;
				}

				// Arrange control
				ArrangeChildWithAnimation(child, controlBounds);

				// Track arrangement and arrange external header
				this.arrangedControlBounds[i] = new Rect(nextXOffset, yOffset, xOffset, child.DesiredSize.Height);
				ArrangeExternalHeader(child, this.arrangedControlBounds[i]);

				++i;
			}
			else
			{
				// Arrange the external header
				ArrangeExternalHeader(child, default(Rect));
			}
		}

		return new Size(totalWidth, finalSize.Height);
	}

	/// <summary>
	/// Returns the width of the external header for the specified control.
	/// </summary>
	/// <param name="control">The control to analyze.</param>
	/// <returns>The width of the external header for the specified control.</returns>
	private static double GetExternalHeaderWidth(Control control)
	{
		// Determine whether the control has an external header
		if (control.IsVisible)
		{
			var externalHeaderPresenter = ExternalHeaderPresenter.GetExternalHeaderPresenter(control);
			if (externalHeaderPresenter != null)
				return externalHeaderPresenter.DesiredSize.Width;
		}

		return 0;
	}

	/// <summary>
	/// Returns the maximum width of the external headers for all children in the panel.
	/// </summary>
	/// <returns>The maximum width of the external headers for all children.</returns>
	private double GetMaxExternalHeaderWidth()
	{
		// Determine whether the control has an external header
		var maxWidth = 0d;
		foreach (var child in Children)
			maxWidth = Math.Max(maxWidth, GetExternalHeaderWidth(child));
		return maxWidth;
	}

	/// <summary>
	/// Measures the external headers of the visible children.
	/// </summary>
	private void MeasureControlsForSize()
	{
		// Measure children to gather spacer size to add
		foreach (var child in Children)
		{
			if (child.IsVisible)
				ExternalHeaderPresenter.GetExternalHeaderPresenter(child)?.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
		}
	}

	/// <summary>
	/// Positions the external header of the specified control, if there is one.
	/// </summary>
	/// <param name="control">The control whose external header is arranged.</param>
	/// <param name="controlBounds">The bounds to assign to the external header.</param>
	private static void ArrangeExternalHeader(Control control, Rect controlBounds)
	{
		var externalHeaderPresenter = ExternalHeaderPresenter.GetExternalHeaderPresenter(control);
		if (externalHeaderPresenter != null)
		{
			Canvas.SetLeft(externalHeaderPresenter, controlBounds.X);
			Canvas.SetTop(externalHeaderPresenter, controlBounds.Y);
			externalHeaderPresenter.SetRequestedSize(controlBounds.Size);
		}
	}

	/// <summary>
	/// Updates the <c>Orientation</c> property from the owner.
	/// </summary>
	private void ConfigureOrientationBinding()
	{
		this.Orientation = this.Owner?.Orientation ?? global::Avalonia.Layout.Orientation.Horizontal;
	}

	/// <summary>
	/// Arranges the content of the element.
	/// </summary>
	/// <param name="finalSize">The final size that is to be used for the element.</param>
	/// <returns>The size that the element actually uses during arrangement.</returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		// Check orientation
		if (this.Orientation == global::Avalonia.Layout.Orientation.Horizontal)
			ArrangeOverrideDefault(finalSize);
		else
			ArrangeOverrideVertical(finalSize);

		// Return assigned size
		return finalSize;
	}

	/// <summary>
	/// Implements the standard measuring routines for the UI element.
	/// </summary>
	/// <param name="availableSize">The available space that a parent element can allocate to this element during measuring.</param>
	/// <returns>The desired size of this element during layout.</returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		// Update orientation from the owner
		this.ConfigureOrientationBinding();

		// Measure controls
		if (this.Orientation == global::Avalonia.Layout.Orientation.Horizontal)
			return MeasureControlsForSizeDefault(availableSize);
		else
			return MeasureControlsForSizeVertical(availableSize);
	}

	/// <summary>
	/// Gets the owner of the panel.
	/// </summary>
	/// <value>The owner of the panel.</value>
	internal RibbonControlGroup? Owner
	{
		get
		{
			return this.TemplatedParent as RibbonControlGroup;
		}
	}

	/// <summary>
	/// Gets the orientation of the element.
	/// </summary>
	/// <remarks>The <c>Orientation</c> property is updated from the owning <see cref="Bars.RibbonControlGroup"/>.</remarks>
	/// <value>One of the <see cref="global::Avalonia.Layout.Orientation"/> values that represent the orientation. The default value is <see cref="global::Avalonia.Layout.Orientation.Horizontal"/>.</value>
	public Orientation Orientation
	{
		get => GetValue(OrientationProperty);
		private set => SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The desired size.</returns>
	private Size MeasureControlsForSizeDefault(Size availableSize)
	{
		var lastStarSizedControlSizer = default(Control?);

		// Measure children to gather spacer size to add
		var spacerExtentBeforeChild = 0d;
		var width = 0d;
		var height = 0d;
		var count = 0;
		var hasSpacerExtentBeforeChild = default(bool?);
		var hasSpacerExtentAfterChild = false;
		foreach (var child in Children)
		{
			if (child.IsVisible)
			{
				if (lastStarSizedControlSizer == null && child is ISupportsStarSizing starSize && starSize.IsStarSizingAllowed)
					lastStarSizedControlSizer = child;	 // Measure later, since we don't know how many other children will end up measuring yet
				else
					child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

				BarsHelper.GetSpacerExtentAroundChild(child, out var tempSpacerExtentBeforeChild, out var tempSpacerExtentAfterChild);

				if (!hasSpacerExtentBeforeChild.HasValue)
					hasSpacerExtentBeforeChild = tempSpacerExtentBeforeChild > 0;

				hasSpacerExtentAfterChild = tempSpacerExtentAfterChild > 0;
				if (count++ > 0)
					width += Math.Max(2, Math.Max(spacerExtentBeforeChild, tempSpacerExtentBeforeChild));

				if (!ReferenceEquals(lastStarSizedControlSizer, child))
					width += child.DesiredSize.Width;

				height = Math.Max(height, child.DesiredSize.Height);
				spacerExtentBeforeChild = tempSpacerExtentAfterChild;
			}
		}

		var ribbonControlGroup = this.Owner;

		// If there is a single star sized child that also needs to be measured, do so now
		if (lastStarSizedControlSizer != null)
		{
			lastStarSizedControlSizer.Measure(new Size(Math.Max(0d, availableSize.Width - width), availableSize.Height));
			width += lastStarSizedControlSizer.DesiredSize.Width;
			height = Math.Max(height, lastStarSizedControlSizer.DesiredSize.Height);
		}

		if (ribbonControlGroup != null)
		{
			var panelSpacingSuggestion =
				(hasSpacerExtentBeforeChild.GetValueOrDefault() ? PanelSpacingSuggestion.ExpandLeftSpacer : default(PanelSpacingSuggestion))
				| (hasSpacerExtentAfterChild ? PanelSpacingSuggestion.ExpandRightSpacer : default(PanelSpacingSuggestion));

			BarControlService.SetPanelSpacingSuggestion(ribbonControlGroup, panelSpacingSuggestion);
		}

		return new Size(width, height);
	}

	/// <summary>
	/// Measures the element.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The desired size.</returns>
	private Size MeasureControlsForSizeVertical(Size availableSize)
	{
		// Update control measurement to ensure we get proper control size
		this.MeasureControlsForSize();

		// Determine max external header width
		var maxExternalHeaderWidth = GetMaxExternalHeaderWidth();

		// Controls are arranged in columns of 3
		var visibleControlCount = Children.Where(e => e.IsVisible).Count();
		var i = 0;
		var columnSizes = new Size[(Math.Max(0, visibleControlCount - 1) / 3) + 1];
		var maxChildHeight = 0d;

		// Create Size array of desired column size
		foreach (var child in Children)
		{
			if (child.IsVisible)
			{
				// Determine column
				var index = i / 3;
				var columnSize = columnSizes[index];

				// Measure width
				child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

				// Update column size
				var externalHeaderWidth = GetExternalHeaderWidth(child) > 0 ? maxExternalHeaderWidth : 0;
				columnSize = columnSize.WithWidth(Math.Max(columnSize.Width, externalHeaderWidth + child.DesiredSize.Width));
				if (columnSize.Height > 0)
					columnSize = columnSize.WithHeight(columnSize.Height + 2);
				columnSize = columnSize.WithHeight(columnSize.Height + child.DesiredSize.Height);

				// Assign updated column and update max height
				columnSizes[index] = columnSize;
				maxChildHeight = Math.Max(maxChildHeight, child.DesiredSize.Height);

				++i;
			}
		}

		// Determine total width including column spacing
		var totalWidth = columnSizes.Sum(e => e.Width) + ((columnSizes.Length - 1) * 2);

		// Determine maximum column height
		var maxColumnHeight = columnSizes.Max(e => e.Height);

		// Pad max column height by height of single item if only 1 column of buttons is defined, max of 3 buttons
		if (columnSizes.Length == 1)
		{
			var missingItems = 3 - i;
			if (missingItems > 0)
				maxColumnHeight += missingItems * (2 + maxChildHeight);
		}

		// Vertical layout makes no spacing suggestion to the owner
		this.Owner?.ClearValue(BarControlService.PanelSpacingSuggestionProperty);

		return new Size(totalWidth, maxColumnHeight);
	}
}
