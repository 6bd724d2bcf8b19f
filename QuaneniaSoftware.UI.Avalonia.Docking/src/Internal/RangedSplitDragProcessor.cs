using System;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A splitter drag that moves within a negative and a positive range and applies the offset to what it resizes,
	/// either while dragging or when the drag ends (showing the splitter moved until then).
	/// </summary>
	internal abstract class RangedSplitDragProcessor : SplitDragProcessor
	{
		private readonly bool resizeImmediately;
		private Point? startPoint;
		private double delta;

		protected RangedSplitDragProcessor(IDockGuideElement splitter, bool resizeImmediately, bool useHostedPopups)
		{
			Splitter = splitter ?? throw new ArgumentNullException(nameof(splitter));
			this.resizeImmediately = resizeImmediately;
			UseHostedPopups = useHostedPopups;
		}

		/// <summary>Gets the splitter being dragged.</summary>
		protected IDockGuideElement Splitter { get; }

		/// <summary>Gets whether the resized element is hosted in a popup.</summary>
		protected bool UseHostedPopups { get; }

		/// <summary>Gets how far the splitter may move towards the start.</summary>
		protected abstract double StartRange { get; }

		/// <summary>Gets how far the splitter may move towards the end.</summary>
		protected abstract double EndRange { get; }

		/// <summary>Applies the offset.</summary>
		protected abstract void ApplyOffset(double delta);

		public override void BeginDrag(Point point)
		{
			startPoint = point;
			delta = 0;
			Splitter.CanVisuallyTranslate = true;
			Splitter.IsHighlighted = true;
		}

		public override void UpdateDrag(Point point)
		{
			if (startPoint == null)
				return;
			var offset = point - startPoint.Value;
			delta = Math.Max(-StartRange, Math.Min(EndRange, Splitter.Orientation == Avalonia.Layout.Orientation.Horizontal ? offset.X : offset.Y));
			if (resizeImmediately)
				ApplyOffset(delta);
			else
				Splitter.TranslationOffset = delta;
		}

		public override void EndDrag(Point point)
		{
			if (startPoint == null)
				return;
			UpdateDrag(point);
			startPoint = null;
			Splitter.TranslationOffset = 0;
			Splitter.IsHighlighted = false;
			if (!resizeImmediately && delta != 0)
				ApplyOffset(delta);
		}
	}
}
