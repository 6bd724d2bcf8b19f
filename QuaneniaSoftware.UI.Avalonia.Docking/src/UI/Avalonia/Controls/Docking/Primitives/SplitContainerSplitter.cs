/*
 * Provides the splitter between two slots of a SplitContainerPanel and also acts as a dock guide
 * element by mapping the guide members onto SplitterBase state. When a drag starts,
 * CreateSplitDragProcessor picks how the drag resizes things. SlotResizer is used when both
 * neighbours are docked containers inside a panel. ToolWindowContainerResizer is used for a tool
 * window container whose host reports an auto-hide side. Otherwise the result is null. SlotResizer
 * limits the drag by both slots' minimum and maximum sizes and writes new docked sizes back to
 * them.
 */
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

		/// <summary>
		/// The guide's translation offset is stored in SplitRatioTranslation and read back from it.
		/// </summary>
		double IDockGuideElement.TranslationOffset { get => SplitRatioTranslation; set => SplitRatioTranslation = value; }

		Rect IDockGuideElement.GetBounds() => GetActualRect();

		/// <inheritdoc/>
		internal override SplitDragProcessor CreateSplitDragProcessor()
			=> ElementBefore is IDockedContainer && ElementAfter is IDockedContainer && Parent is SplitContainerPanel panel ? new SlotResizer(this, panel)
				: (ElementBefore ?? ElementAfter) is ToolWindowContainer { DockHost: { } dockHost } container && dockHost.GetDockSideForAutoHide(container) is { } side
					? new ToolWindowContainerResizer(dockHost, this, side, true, false) : null;

		/// <summary>Resizes the two slots beside a splitter when the drag ends.</summary>
		private sealed class SlotResizer : RangedSplitDragProcessor
		{
			private readonly SplitContainerPanel panel;
			private readonly IDockedContainer before;
			private readonly IDockedContainer after;

			public SlotResizer(SplitContainerSplitter splitter, SplitContainerPanel panel) : base(splitter, false, false)
			{
				this.panel = panel;
				before = (IDockedContainer)splitter.ElementBefore;
				after = (IDockedContainer)splitter.ElementAfter;
				// This runs in the constructor, so it happens before any range or offset is
				// computed.
				panel.ApplyDockedSizes();
			}

			private double Extent(Control c) => Splitter.GetSizeExtent(c.Bounds.Size);

			/// <summary>
			/// The drag toward the start is limited by how far the slot before can shrink to its
			/// minimum and how far the slot after can grow to its maximum. For example, with before
			/// at 300 and a minimum of 100 the limit is 200; with after at 150 and a maximum of 250
			/// the limit is 100; StartRange is therefore 100. A negative result is clamped to 0.
			/// </summary>
			protected override double StartRange => Math.Max(0, Math.Min(Extent((Control)before) - Splitter.GetSizeExtent(before.MinSize), Splitter.GetSizeExtent(after.MaxSize) - Extent((Control)after)));

			/// <summary>
			/// This mirrors StartRange: the slot after shrinks toward its minimum while the slot
			/// before grows toward its maximum.
			/// </summary>
			protected override double EndRange => Math.Max(0, Math.Min(Extent((Control)after) - Splitter.GetSizeExtent(after.MinSize), Splitter.GetSizeExtent(before.MaxSize) - Extent((Control)before)));

			public override Control GetReferenceVisual() => panel;

			protected override void ApplyOffset(double delta)
			{
				// A positive delta grows the slot before and shrinks the slot after by the same
				// amount, so their total extent stays the same. The cross-axis size is kept from
				// each slot's current docked size.
				before.DockedSize = Splitter.CreateSize(Extent((Control)before) + delta, Splitter.GetSizeAscent(before.DockedSize));
				after.DockedSize = Splitter.CreateSize(Extent((Control)after) - delta, Splitter.GetSizeAscent(after.DockedSize));
				panel.InvalidateMeasure();
				panel.InvalidateArrange();
			}
		}
	}
}
