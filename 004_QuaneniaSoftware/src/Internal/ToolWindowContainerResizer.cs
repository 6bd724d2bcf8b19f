using System;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal;

internal class ToolWindowContainerResizer : h4O
{
	private readonly ToolWindowContainer toolWindowContainer;

	private readonly DockHost dockHost;

	private readonly Dock dock;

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

	protected override double DCa
	{
		get
		{
			EnsureRanges();
			return negativeRange.Value;
		}
	}

	protected override double vCz
	{
		get
		{
			EnsureRanges();
			return positiveRange.Value;
		}
	}

	public override Control vHJ()
	{
		return dockHost.Child ?? dockHost;
	}

	public ToolWindowContainerResizer(DockHost dockHost, IDockGuideElement splitter, Dock dock, bool resizeImmediately, bool useHostedPopups)
		: base(splitter, resizeImmediately, useHostedPopups)
	{
		this.dockHost = dockHost ?? throw new ArgumentNullException("dockHost");
		this.dock = dock;
		toolWindowContainer = splitter.ElementBefore as ToolWindowContainer ?? splitter.ElementAfter as ToolWindowContainer ?? throw new ArgumentException("Splitter is not properly configured with a ToolWindowContainer.", "splitter");
	}

	private void EnsureRanges()
	{
		if (negativeRange.HasValue)
		{
			return;
		}
		initialExtent = T4h.GetSizeExtent(toolWindowContainer.Bounds.Size);
		Size hostSize = vHJ().Bounds.Size;
		Rect bounds = T4h.GetBounds();
		DockingWindow selectedWindow = toolWindowContainer.SelectedWindow;
		Size minSize = selectedWindow?.ContainerMinSizeResolved ?? toolWindowContainer.MinSize;
		Size maxSize = selectedWindow?.ContainerMaxSizeResolved ?? toolWindowContainer.MaxSize;
		double minExtent = System.Math.Max(0.0, System.Math.Min(T4h.GetSizeExtent(hostSize) - 15.0 - T4h.GetSizeExtent(bounds), T4h.GetSizeExtent(minSize)));
		double maxExtent = System.Math.Max(0.0, System.Math.Min(T4h.GetSizeExtent(hostSize) - 15.0 - T4h.GetSizeExtent(bounds), T4h.GetSizeExtent(maxSize)));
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
			parent.FindAncestorOfType<f39>(includeSelf: false)?.v3a();
		}
	}

	protected override void oCb(double delta)
	{
		switch (dock)
		{
		case Dock.Right:
		case Dock.Bottom:
			delta *= -1.0;
			break;
		}
		double boundsExtent = T4h.GetSizeExtent(T4h.GetBounds());
		double newExtent = System.Math.Max(0.0, InitialExtent + delta);
		toolWindowContainer.SetWindowAutoHideSize(T4h.CreateSize(newExtent, T4h.GetSizeAscent(toolWindowContainer.GetWindowAutoHideSize())));
		if (toolWindowContainer.Parent is Layoutable layoutable)
		{
			if (T4h.Orientation == Orientation.Horizontal)
			{
				layoutable.Width = boundsExtent + newExtent;
			}
			else
			{
				layoutable.Height = boundsExtent + newExtent;
			}
			if (!UseHostedPopups)
			{
				RefreshAncestorHost();
			}
		}
	}
}
