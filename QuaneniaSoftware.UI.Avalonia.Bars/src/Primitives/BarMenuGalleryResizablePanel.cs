using System;
using System.ComponentModel;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives
{
	/// <summary>Represents a panel that arranges bar menu gallery items inside.</summary>
	[ToolboxItem(false)]
	public class BarMenuGalleryResizablePanel : Panel
	{
		private double minimumMeasureWidth;
		private Size? requestedSize;

		/// <summary>Arranges elements in a new position within the available space.</summary>
		/// <param name="finalSize">The available space the element must use for arrangement.</param>
		/// <returns>The actual arrange bounds within the available space.</returns>
		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (var child in this.Children.Where(e => e.IsVisible))
				child.Arrange(new Rect(new Point(), finalSize));
			
			// Reset requested size
			if (this.RequestedSize != null)
				this.RequestedSize = finalSize;

			return finalSize;
		}

		/// <summary>Returns the minimum height required for the panel container.</summary>
		private double GetMinimumContainerHeight()
		{
			var result = 2 * this.TextBoxMargin;

			// Inspect first child to ensure content is at least that size
			var parent = this.ParentMenuGallery;
			if (parent?.ContainerFromIndex(0) is { } firstChild && firstChild.IsVisible)
			{
				result = Math.Max(result, ((parent.IsCategorizing ? 26 : 0) + firstChild.Bounds.Height));
			}

			return result;
		}

		/// <summary>Gets the minimum width of the panel resolved during last measure.</summary>
		internal double MinimumMeasureWidth
		{
			get => this.minimumMeasureWidth;
			set => this.minimumMeasureWidth = value;
		}
		
		/// <summary>Gets the parent <see cref="BarMenuGallery"/> owner.</summary>
		private BarMenuGallery? ParentMenuGallery => this.TemplatedParent as BarMenuGallery;

		/// <summary>Gets or sets the requested size to use until the user resizes the popup.</summary>
		internal Size? RequestedSize
		{
			get => this.requestedSize;
			set => this.requestedSize = value;
		}
		
		/// <summary>Resets the requested size of the resizable panel and minimum measured size.</summary>
		internal void ResetRequestedSize()
		{
			this.RequestedSize = null;

			// Support measure for resizable popup again
			this.MinimumMeasureWidth = 0;
			this.InvalidateMeasure();
		}

		/// <summary>Gets the size in pixels of a small icon.</summary>
		private double TextBoxMargin
		{
			get
			{
				if (this.TryGetResource(ThemeResourceKind.SmallIconSize.ToResourceKey(), out var foundResource) && foundResource is double foundResourceAsDouble)
					return foundResourceAsDouble;
				return 20;
			}
		}

		/// <summary>Measures possible resizing for elements.</summary>
		/// <param name="constraint">The available space the element can use for measure.</param>
		/// <returns>The measured element's desired size after applying constraint.</returns>
		protected override Size MeasureOverride(Size constraint)
		{
			var maxWidth = (double)0;
			var maxHeight = (double)0;

			// Clamp to request size
			if (this.RequestedSize != null)
			{
				constraint = new Size(
					Math.Min(constraint.Width, Math.Max(this.MinimumMeasureWidth, this.RequestedSize.Value.Width) + this.TextBoxMargin),
					Math.Min(constraint.Height, Math.Max(this.GetMinimumContainerHeight(), this.RequestedSize.Value.Height)));
			}

			foreach (var child in this.Children.Where(e => e.IsVisible))
			{
				child.Measure(constraint);
				maxWidth = Math.Max(maxWidth, Math.Round(child.DesiredSize.Width, MidpointRounding.AwayFromZero));
				maxHeight = Math.Max(maxHeight, Math.Round(child.DesiredSize.Height, MidpointRounding.AwayFromZero));
			}

			// Respect requested size
			if (this.RequestedSize != null)
			{
				maxWidth = Math.Max(maxWidth, this.RequestedSize.Value.Width);
				maxHeight = Math.Max(maxHeight, this.RequestedSize.Value.Height);
			}

			// Use computed width, but no more than available width
			if (!double.IsPositiveInfinity(constraint.Width))
				maxWidth = Math.Min(constraint.Width, maxWidth);

			// Use computed height, but no more than available height
			if (!double.IsPositiveInfinity(constraint.Height))
				maxHeight = Math.Min(constraint.Height, maxHeight);

			return new Size(maxWidth, maxHeight);
		}
	}
}
