namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.Extensions;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Layout;
using global::Avalonia.LogicalTree;
using global::Avalonia.Media;
using global::Avalonia.VisualTree;

/// <summary>
/// Renders the contents of a <see cref="RibbonGroup"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonGroupPanel : AnimatedPanelBase, IRenderingControl
{
	private const double minimumSeparatorExtentSide = 6;
	private const double minimumSpaceExtentSide = 2;
	private const double separatorDesignRectWidth = 1;
	private const double separatorDrawingRectOffset = 7;

	private List<Rect>? separatorDrawingRects;

	private enum SeparatorPosition
	{
		None = 0,
		Before = 2,
	}

	void IRenderingControl.Render(DrawingContext context)
	{
		var separatorRects = this.separatorDrawingRects;

		if (separatorRects != null)
		{
			var brush = this.Owner?.SeparatorBrush;
			if (brush != null)
			{
				foreach (var rect in separatorRects)
					context.DrawRectangle(brush, null, rect);
			}
		}
	}

	private Orientation GetInternalLayoutOrientation()
		=> this.Owner?.LayoutOrientation ?? Orientation.Vertical;

	private Size InternalArrangeHorizontal(Size finalSize, Orientation barOrientation)
	{
		// Clear out the old rect collections
		this.separatorDrawingRects = null;

		var totalWidth = 0d;
		var visualIndex = 0;
		var prevBack = 0d;
		var isSimplifiedLayoutMode = this.Owner?.LayoutMode == RibbonLayoutMode.Simplified;

		// Disregard considering more groups when the bar is oriented horizontally
		var showSeparators = barOrientation == Orientation.Vertical;

		var children = this.Children.Where(e => e.IsVisible).ToList();
		for (var index = 0; index < children.Count; index++)
		{
			var child = children[index];
			BarsHelper.GetSpacerExtentAroundChild(child, out var spacerExtentAroundChildStart, out var spacerExtentAroundChildEnd);

			// Insert spaces / separators between children
			Rect childRect;
			if (child.DesiredSize.Width > 0 && visualIndex++ > 0)
			{
				if (child.DesiredSize.Width > 0)
				{
					if (showSeparators && GetSeparatorPosition(children, index) == SeparatorPosition.Before)
					{
						var spacerExtentAroundChild = Math.Max(RibbonGroupPanel.minimumSeparatorExtentSide, Math.Max(prevBack, spacerExtentAroundChildStart));
						this.separatorDrawingRects ??= new List<Rect>();
						this.separatorDrawingRects.Add(new Rect(totalWidth + spacerExtentAroundChild, RibbonGroupPanel.separatorDrawingRectOffset, RibbonGroupPanel.separatorDesignRectWidth, Math.Max(0, finalSize.Height - 2 * RibbonGroupPanel.separatorDrawingRectOffset)));
						totalWidth += RibbonGroupPanel.separatorDesignRectWidth + 2 * spacerExtentAroundChild;
					}
					else
					{
						totalWidth += Math.Max(RibbonGroupPanel.minimumSpaceExtentSide, Math.Max(prevBack, spacerExtentAroundChildStart));
					}
				}
			}

			// Arrange the child
			childRect = (isSimplifiedLayoutMode == false)
				? new Rect(totalWidth, 0, child.DesiredSize.Width, finalSize.Height)
				: new Rect(totalWidth, ((finalSize.Height - child.DesiredSize.Height) / 2).Round(), child.DesiredSize.Width, child.DesiredSize.Height);

			this.ArrangeChildWithAnimation(child, childRect, false);
			totalWidth += child.DesiredSize.Width;

			// Perform post processing
			if (child.DesiredSize.Width > 0)
				prevBack = spacerExtentAroundChildEnd;
		}

		totalWidth = Math.Ceiling(totalWidth);
		return new Size(totalWidth, finalSize.Height);
	}

	private static SeparatorPosition GetSeparatorPosition(IList<Control> children, int childIndex)
	{
		if (childIndex > 0 && childIndex < children.Count)
		{
			var prevVisibleChild = (Control?)null;
			for (var index = childIndex - 1; prevVisibleChild == null && index >= 0; index--)
			{
				var child = children[index];
				if (child.IsVisible)
					prevVisibleChild = child;
			}

			if (prevVisibleChild != null)
			{
				// Find out the separators are enabled between the two
				var settingEnabled = (bool?)null;

				var child = children[childIndex];
				if (child.GetLogicalParent() is RibbonControlGroup group1)
				{
					settingEnabled = group1.SeparatorMode switch
					{
						RibbonControlGroupSeparatorMode.Always                             => true,
						RibbonControlGroupSeparatorMode.StackingNeighborDifferentVariantSize => prevVisibleChild.GetVariantSize() != child.GetVariantSize(),
						RibbonControlGroupSeparatorMode.StackingNeighborSameVariantSize      => prevVisibleChild.GetVariantSize() == child.GetVariantSize(),
						_                                                                  => false,
					};
				}

				var prevSettingEnabled = (bool?)null;
				if (prevVisibleChild.GetLogicalParent() is RibbonControlGroup group2)
				{
					prevSettingEnabled = group2.SeparatorMode switch
					{
						RibbonControlGroupSeparatorMode.Always                                  => true,
						RibbonControlGroupSeparatorMode.StackingNeighborDifferentVariantSize  => prevVisibleChild.GetVariantSize() != child.GetVariantSize(),
						RibbonControlGroupSeparatorMode.StackingNeighborSameVariantSize => prevVisibleChild.GetVariantSize() == child.GetVariantSize(),
						_                                                                       => false,
					};
				}

				// Use a separator when neither setting disables it and at least one enables it
				if (settingEnabled != false && prevSettingEnabled != false && (settingEnabled.GetValueOrDefault() || prevSettingEnabled.GetValueOrDefault()))
					return SeparatorPosition.Before;
			}
		}

		return SeparatorPosition.None;
	}

	private Size InternalMeasure(Size availableSize, Orientation barOrientation)
	{
		var width = 0d;
		var height = 0d;
		var visualIndex = 0;
		var prevBack = 0d;

		// Disregard considering more groups when the bar is oriented horizontally
		var showSeparators = barOrientation == Orientation.Vertical;
		var children = this.Children.Where(e => e.IsVisible).ToList();
		for (var index = 0; index < children.Count; index++) {
			var child = children[index];
			child.Measure(new Size(double.PositiveInfinity, availableSize.Height));

			if (child.DesiredSize.Width > 0)
			{
				BarsHelper.GetSpacerExtentAroundChild(child, out var spacerExtentAroundChildStart, out var spacerExtentAroundChildEnd);

				// Apply an amount of spacing that correctly separates children
				if (visualIndex++ > 0)
				{
					if (showSeparators && GetSeparatorPosition(children, index) == SeparatorPosition.Before)
						width += RibbonGroupPanel.separatorDesignRectWidth + 2 * Math.Max(RibbonGroupPanel.minimumSeparatorExtentSide, Math.Max(prevBack, spacerExtentAroundChildStart));
					else
						width += Math.Max(RibbonGroupPanel.minimumSpaceExtentSide, Math.Max(prevBack, spacerExtentAroundChildStart));
				}

				width += child.DesiredSize.Width;
				height = Math.Max(height, child.DesiredSize.Height);
				prevBack = spacerExtentAroundChildEnd;
			}
		}

		width = Math.Ceiling(width);
		return new Size(width, height);
	}
	
	/// <summary>
	/// Gets the owning <see cref="RibbonGroup"/>.
	/// </summary>
	internal RibbonGroup? Owner => this.TemplatedParent as RibbonGroup;

	/// <summary>
	/// When implemented in a derived class, returns class-specific arrange view models (size and position) of the child elements.
	/// </summary>
	/// <param name="finalSize">The final area within the parent that this element should use to arrange itself and its children.</param>
	/// <returns>
	/// The actual size.
	/// </returns>
	protected override Size ArrangeOverride(Size finalSize)
	{
		var barOrientation = this.GetInternalLayoutOrientation();
		var extent = this.InternalArrangeHorizontal(finalSize, barOrientation);

		// Update the child extent on the scroller
		var scroller = this.FindAncestorOfType<ScrollableOverflowPresenter>();
		if (scroller != null)
			scroller.ChildExtent = extent.Width;

		return finalSize;
	}
	
	/// <summary>
	/// When overridden in a derived class, measures the size in layout required for child elements and determines a view model size for the <see cref="RibbonGroupPanel"/>.
	/// </summary>
	/// <param name="availableSize">The available size that parent can give to the child. Infinity can be specified as a value to indicate that the element will size to whatever content is available.</param>
	/// <returns>
	/// The size that it has determined is needed by the view model object to render the content.
	/// </returns>
	protected override Size MeasureOverride(Size availableSize)
	{
		var barOrientation = this.GetInternalLayoutOrientation();
		return this.InternalMeasure(availableSize, barOrientation);
	}
}
