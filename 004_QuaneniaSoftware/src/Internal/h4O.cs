using System;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A splitter drag that moves within a negative and a positive range and applies the offset to what it resizes,
	/// either while dragging or when the drag ends (showing the splitter moved until then).
	/// </summary>
	internal abstract class h4O : E2N
	{
		private readonly bool resizeImmediately;
		private Point? startPoint;
		private double delta;

		protected h4O(IDockGuideElement splitter, bool resizeImmediately, bool useHostedPopups)
		{
			T4h = splitter ?? throw new ArgumentNullException(nameof(splitter));
			this.resizeImmediately = resizeImmediately;
			UseHostedPopups = useHostedPopups;
		}

		/// <summary>Gets the splitter being dragged.</summary>
		protected IDockGuideElement T4h { get; }

		/// <summary>Gets whether the resized element is hosted in a popup.</summary>
		protected bool UseHostedPopups { get; }

		/// <summary>Gets how far the splitter may move towards the start.</summary>
		protected abstract double DCa { get; }

		/// <summary>Gets how far the splitter may move towards the end.</summary>
		protected abstract double vCz { get; }

		/// <summary>Applies the offset.</summary>
		protected abstract void oCb(double delta);

		public override void JHp(Point point)
		{
			startPoint = point;
			delta = 0;
			T4h.CanVisuallyTranslate = true;
			T4h.IsHighlighted = true;
		}

		public override void DHA(Point point)
		{
			if (startPoint == null)
				return;
			var offset = point - startPoint.Value;
			delta = Math.Max(-DCa, Math.Min(vCz, T4h.Orientation == Avalonia.Layout.Orientation.Horizontal ? offset.X : offset.Y));
			if (resizeImmediately)
				oCb(delta);
			else
				T4h.TranslationOffset = delta;
		}

		public override void NHS(Point point)
		{
			if (startPoint == null)
				return;
			DHA(point);
			startPoint = null;
			T4h.TranslationOffset = 0;
			T4h.IsHighlighted = false;
			if (!resizeImmediately && delta != 0)
				oCb(delta);
		}
	}
}
