/*
 * Resizes a tool window container beside a dragged splitter by changing its auto-hide size and its
 * parent's width or height. The allowed ranges and the starting extent are computed on first
 * access and kept for the life of the resizer. Every offset is applied to that starting extent.
 * ApplyOffset flips the sign for right and bottom docks, so a positive value always grows the
 * container. Afterwards it asks an ancestor auto-hide layout host to lay out again.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal;

internal class ToolWindowContainerResizer : RangedSplitDragProcessor
{
	private readonly ToolWindowContainer toolWindowContainer;

	private readonly DockHost dockHost;

	private readonly Dock dock;

	/// <summary>
	/// All three cached values are set together, and negativeRange having a value marks them as
	/// computed.
	/// </summary>
	private double? negativeRange;

	private double? initialExtent;

	private double? positiveRange;

	private double InitialExtent
	{
		get
		{
			EnsureRanges();
			return initialExtent.Value;
		}
	}

	protected override double StartRange
	{
		get
		{
			EnsureRanges();
			return negativeRange.Value;
		}
	}

	protected override double EndRange
	{
		get
		{
			EnsureRanges();
			return positiveRange.Value;
		}
	}

	public override Control GetReferenceVisual()
	{
		return dockHost.Child ?? dockHost;
	}

	public ToolWindowContainerResizer(DockHost dockHost, IDockGuideElement splitter, Dock dock, bool resizeImmediately, bool useHostedPopups)
		: base(splitter, resizeImmediately, useHostedPopups)
	{
		this.dockHost = dockHost ?? throw new ArgumentNullException("dockHost");
		this.dock = dock;
		// If the splitter has a container on both sides, the one before it is used.
		toolWindowContainer = splitter.ElementBefore as ToolWindowContainer ?? splitter.ElementAfter as ToolWindowContainer ?? throw new ArgumentException("Splitter is not properly configured with a ToolWindowContainer.", "splitter");
	}

	private void EnsureRanges()
	{
		if (negativeRange.HasValue)
		{
			return;
		}
		initialExtent = Splitter.GetSizeExtent(toolWindowContainer.Bounds.Size);
		Size hostSize = GetReferenceVisual().Bounds.Size;
		Rect bounds = Splitter.GetBounds();
		DockingWindow selectedWindow = toolWindowContainer.SelectedWindow;
		Size minSize = selectedWindow?.ContainerMinSizeResolved ?? toolWindowContainer.MinSize;
		Size maxSize = selectedWindow?.ContainerMaxSizeResolved ?? toolWindowContainer.MaxSize;
		// Both extents are capped at the host extent minus 15 and the splitter thickness, with a
		// floor of 0. For example, a host of 800, a splitter of 5, a minimum of 100 and a maximum
		// of 1000 give minExtent 100 and maxExtent 780.
		double minExtent = System.Math.Max(0.0, System.Math.Min(Splitter.GetSizeExtent(hostSize) - 15.0 - Splitter.GetSizeExtent(bounds), Splitter.GetSizeExtent(minSize)));
		double maxExtent = System.Math.Max(0.0, System.Math.Min(Splitter.GetSizeExtent(hostSize) - 15.0 - Splitter.GetSizeExtent(bounds), Splitter.GetSizeExtent(maxSize)));
		// With an initial extent of 200, a Left dock allows 100 towards the start and 580 towards
		// the end, while a Right dock swaps these.
		switch (dock)
		{
		case Dock.Top:
		case Dock.Left:
			negativeRange = System.Math.Max(0.0, initialExtent.Value - minExtent);
			positiveRange = System.Math.Max(0.0, maxExtent - initialExtent.Value);
			break;
		default:
			negativeRange = System.Math.Max(0.0, maxExtent - initialExtent.Value);
			positiveRange = System.Math.Max(0.0, initialExtent.Value - minExtent);
			break;
		}
	}

	private void RefreshAncestorHost()
	{
		if (toolWindowContainer.Parent is Visual parent)
		{
			parent.FindAncestorOfType<IAutoHideLayoutHost>(includeSelf: false)?.UpdateLayoutAfterAutoHideResize();
		}
	}

	protected override void ApplyOffset(double delta)
	{
		switch (dock)
		{
		case Dock.Right:
		case Dock.Bottom:
			// For a Right dock, dragging 50 towards the start gives delta 50, so the extent grows
			// from 200 to 250.
			delta *= -1.0;
			break;
		}
		double boundsExtent = Splitter.GetSizeExtent(Splitter.GetBounds());
		double newExtent = System.Math.Max(0.0, InitialExtent + delta);
		// Only the extent along the drag changes, and the other dimension of the current auto-hide
		// size is kept.
		toolWindowContainer.SetWindowAutoHideSize(Splitter.CreateSize(newExtent, Splitter.GetSizeAscent(toolWindowContainer.GetWindowAutoHideSize())));
		if (toolWindowContainer.Parent is Layoutable layoutable)
		{
			if (Splitter.Orientation == Orientation.Horizontal)
			{
				// The parent gets the splitter thickness plus the new extent, so the splitter
				// stays beside the container.
				layoutable.Width = boundsExtent + newExtent;
			}
			else
			{
				layoutable.Height = boundsExtent + newExtent;
			}
			// The layout host is searched for starting above the parent, and only when popups are
			// not hosted.
			if (!UseHostedPopups)
			{
				RefreshAncestorHost();
			}
		}
	}
}
