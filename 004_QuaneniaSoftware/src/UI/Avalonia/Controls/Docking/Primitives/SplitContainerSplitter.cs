using System;
using System.Linq;
using QuaneniaSoftware.Internal;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents the splitter between two slots of a <see cref="SplitContainerPanel"/>; dragging it resizes them.
	/// </summary>
	public class SplitContainerSplitter : SplitterBase, IDockGuideElement
	{
		/// <summary>Gets or sets the element before the splitter.</summary>
		public Control ElementBefore { get; internal set; }

		/// <summary>Gets or sets the element after the splitter.</summary>
		public Control ElementAfter { get; internal set; }

		bool IDockGuideElement.CanVisuallyTranslate { set => IsTranslationApplied = value; }

		bool IDockGuideElement.IsHighlighted { set => IsHighlighted = value; }

		double IDockGuideElement.TranslationOffset { get => SplitRatioTranslation; set => SplitRatioTranslation = value; }

		Rect IDockGuideElement.GetBounds() => GetActualRect();

		/// <inheritdoc/>
		internal override E2N CreateSplitDragProcessor()
			=> ElementBefore is IDockedContainer && ElementAfter is IDockedContainer && Parent is SplitContainerPanel panel ? new SlotResizer(this, panel)
				: (ElementBefore ?? ElementAfter) is ToolWindowContainer { DockHost: { } dockHost } container && dockHost.GetDockSideForAutoHide(container) is { } side
					? new ToolWindowContainerResizer(dockHost, this, side, true, false) : null;

		/// <summary>Resizes the two slots beside a splitter when the drag ends.</summary>
		private sealed class SlotResizer : h4O
		{
			private readonly SplitContainerPanel panel;
			private readonly IDockedContainer before;
			private readonly IDockedContainer after;

			public SlotResizer(SplitContainerSplitter splitter, SplitContainerPanel panel) : base(splitter, false, false)
			{
				this.panel = panel;
				before = (IDockedContainer)splitter.ElementBefore;
				after = (IDockedContainer)splitter.ElementAfter;
				panel.ApplyDockedSizes();
			}

			private double Extent(Control c) => T4h.GetSizeExtent(c.Bounds.Size);

			protected override double DCa => Math.Max(0, Math.Min(Extent((Control)before) - T4h.GetSizeExtent(before.MinSize), T4h.GetSizeExtent(after.MaxSize) - Extent((Control)after)));

			protected override double vCz => Math.Max(0, Math.Min(Extent((Control)after) - T4h.GetSizeExtent(after.MinSize), T4h.GetSizeExtent(before.MaxSize) - Extent((Control)before)));

			public override Control vHJ() => panel;

			protected override void oCb(double delta)
			{
				before.DockedSize = T4h.CreateSize(Extent((Control)before) + delta, T4h.GetSizeAscent(before.DockedSize));
				after.DockedSize = T4h.CreateSize(Extent((Control)after) - delta, T4h.GetSizeAscent(after.DockedSize));
				panel.InvalidateMeasure();
				panel.InvalidateArrange();
			}
		}
	}
}
