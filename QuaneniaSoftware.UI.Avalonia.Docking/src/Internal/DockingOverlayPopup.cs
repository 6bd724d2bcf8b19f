using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.Internal
{
	/// <summary>Manages the behavior required around displaying a Pop-Up with an element in it.</summary>
	internal class DockingOverlayPopup : Avalonia.Controls.Window
	{
		private readonly LayoutTransformControl childContainer = new LayoutTransformControl();

		private global::Avalonia.Controls.Window dockAttachedWindow;
		private global::Avalonia.Controls.Dock? dockedSide;
		private readonly bool isHitTestVisible;
		private bool isPopupBeingTrackedForDrag;
		private readonly Control targetElement;
		private global::Avalonia.Thickness popupPadding;

		/// <summary>Initializes a new instance of the <see cref="DockingOverlayPopup" /> class.</summary>
		public DockingOverlayPopup(Control targetElement, Control child, bool isHitTestVisible, bool isHelperPopup, bool topmost)
		{
			this.Child = child ?? throw new global::System.ArgumentNullException(nameof(child));
			this.targetElement = targetElement ?? throw new global::System.ArgumentNullException(nameof(targetElement));
			this.isHitTestVisible = isHitTestVisible;

			var ownerWindow = targetElement.FindAncestorOfType<Window>();
			if (ownerWindow is not null)
				topmost |= ownerWindow.Topmost;
		
			this.Background = global::Avalonia.Media.Brushes.Transparent;
			this.CanResize = false;
			this.Content = this.childContainer;
			this.FlowDirection = targetElement.FlowDirection;
			this.IsHitTestVisible = isHitTestVisible;
			this.MinWidth = 0;
			this.MinHeight = 0;
			this.ShowActivated = false;
			this.ShowInTaskbar = false;
			this.SystemDecorations = SystemDecorations.None;
			this.Topmost = topmost;
			this.TransparencyLevelHint = [ WindowTransparencyLevel.Transparent ];
			this.Focusable = false;

			if (isHelperPopup)
				this.SetDockAttachedWindow(ownerWindow);
		}

		private Control? Child
		{
			get => this.childContainer.Child;
			set => this.childContainer.Child = value;
		}

		/// <summary>Changes the tracked window when needed.</summary>
		/// <param name="dockAttachedWindow">The desired tracked window.</param>
		private void SetDockAttachedWindow(Window dockAttachedWindow)
		{
			// Remove events from existing dock attached window
			if (this.dockAttachedWindow is not null && this.isPopupBeingTrackedForDrag)
			{
				this.dockAttachedWindow.PositionChanged -= this.OnDockAttachedWindowPositionChanged;
				this.dockAttachedWindow.PropertyChanged -= this.OnDockAttachedWindowPropertyChanged;
				this.dockAttachedWindow.SizeChanged -= this.OnDockAttachedWindowSizeChanged;
				this.dockAttachedWindow = null;
			}

			// On new dock attached window
			this.dockAttachedWindow = dockAttachedWindow;
			if (this.isHitTestVisible && this.dockAttachedWindow is not null)
			{
				this.isPopupBeingTrackedForDrag = true;

				// Reset on flow direction changes
				this.dockAttachedWindow.PropertyChanged += this.OnDockAttachedWindowPropertyChanged;
				// Reset on position changes
				this.dockAttachedWindow.PositionChanged += this.OnDockAttachedWindowPositionChanged;
				// Reset on any size changes
				this.dockAttachedWindow.SizeChanged += this.OnDockAttachedWindowSizeChanged;
			}
		}
		
		/// <summary>Occurs when the tracked window changes position.</summary>
		private void OnDockAttachedWindowPositionChanged(object sender, global::System.EventArgs e)
		{
			// Reposition popup whenever the window moves and is dragged
			if (this.isHitTestVisible)
				this.UpdateDragPosition();
		}

		/// <summary>Occurs when the tracked window changes properties.</summary>
		private void OnDockAttachedWindowPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
		{
			// Reset on flow direction changes
			if (this.isHitTestVisible && ReferenceEquals(e.Property, global::Avalonia.Visual.FlowDirectionProperty))
				this.UpdateDragPosition();
		}

		/// <summary>Occurs when the tracked window changes size.</summary>
		private void OnDockAttachedWindowSizeChanged(object sender, global::Avalonia.Controls.SizeChangedEventArgs e)
		{
			// Reset on any size changes
			if (this.isHitTestVisible)
				global::Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(this.UpdateDragPositionDispatched, DispatcherPriority.Send);
		}

		/// <summary>Shows the Pop-Up.</summary>
		/// <param name="dockedSide">The <see cref="global::Avalonia.Controls.Dock" /> value indicating on which side the floating popup is attached.</param>
		private void ShowCore(global::Avalonia.Controls.Dock? dockedSide)
		{
			this.dockedSide = dockedSide;
			this.UpdateDragPosition();

			if (this.dockAttachedWindow is null)
				base.Show();
			else
				base.Show(this.dockAttachedWindow);
		}

		/// <inheritdoc />
		protected override void ArrangeCore(global::Avalonia.Rect bounds)
		{
			// Arrange
			base.ArrangeCore(bounds);
		}

		/// <summary>Gets or sets the padding added around the target element when no side is docked.</summary>
		public global::Avalonia.Thickness PopupPadding
		{
			get => this.popupPadding;
			set => this.popupPadding = value;
		}

		/// <summary>Raises the <see cref="E:Avalonia.Controls.Window.Closed" /> event.</summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnClosed(global::System.EventArgs e)
		{
			base.OnClosed(e);

			// Remove sub-window event handlers
			this.SetDockAttachedWindow(null);

			// Cleanup
			this.Child = null;
		}

		/// <summary>Updates the position of the drag cue during drag events.</summary>
		public void UpdateDragPosition()
		{
			if (this.targetElement?.IsVisible != true)
				return;

			// Update content size
			double defaultChildWidth, defaultChildHeight;
			var child = this.Child;
			if (child is null)
				(defaultChildWidth, defaultChildHeight) = (0, 0);
			else
				(defaultChildWidth, defaultChildHeight) = (child.Width, child.Height);

			// Update position to ensure we cover the entire docking parent element area
			global::Avalonia.Point targetOrgin;
			global::Avalonia.Size targetSize;
			switch (this.dockedSide)
			{
				case global::Avalonia.Controls.Dock.Left:
					targetOrgin = new(0, 0);
					targetSize = new(defaultChildWidth, this.targetElement.Bounds.Height);
					break;
				case global::Avalonia.Controls.Dock.Top:
					targetOrgin = new(0, 0);
					targetSize = new(this.targetElement.Bounds.Width, defaultChildHeight);
					break;
				case global::Avalonia.Controls.Dock.Right:
					targetOrgin = new(this.targetElement.Bounds.Width - defaultChildWidth, 0);
					targetSize = new(defaultChildWidth, this.targetElement.Bounds.Height);
					break;
				case global::Avalonia.Controls.Dock.Bottom:
					targetOrgin = new(0, this.targetElement.Bounds.Height - defaultChildHeight);
					targetSize = new(this.targetElement.Bounds.Width, defaultChildHeight);
					break;
				default:
					targetOrgin = new(-this.PopupPadding.Left, -this.PopupPadding.Top);
					targetSize = new(
						this.targetElement.Bounds.Width + this.PopupPadding.Left + this.PopupPadding.Right,
						this.targetElement.Bounds.Height + this.PopupPadding.Top + this.PopupPadding.Bottom
					);
					break;
			}

			if (this.targetElement.FlowDirection == FlowDirection.RightToLeft)
				// Account for the change in X-position
				targetOrgin = targetOrgin.WithX(targetOrgin.X + targetSize.Width);
			
			// Determine the scale applied to the target element within its top level
			var unitSize = new global::Avalonia.Size(1, 1);
			var scaleSize = unitSize;

			var topLevel = TopLevel.GetTopLevel(this.targetElement);
			if (topLevel is not null)
			{
				var targetToTopLevelMatrix = global::Avalonia.VisualExtensions.TransformToVisual(this.targetElement, topLevel);
				if (targetToTopLevelMatrix is { } matrix)
				{
					var originalRect = new global::Avalonia.Rect(new global::Avalonia.Point(0, 0), unitSize);
					global::Avalonia.Rect transformedRect = new(
						matrix.Transform(originalRect.TopLeft),
						matrix.Transform(originalRect.BottomRight)
					);

					scaleSize = new global::Avalonia.Size(
						System.Math.Abs(transformedRect.Size.Width),
						System.Math.Abs(transformedRect.Size.Height)
					);
				}
			}

			// Clear LayoutTransform scale if there is no impact on layout and size calculations
			if (scaleSize.NearlyEquals(unitSize))
			{
				this.childContainer.LayoutTransform = null;
			}
			else
			{
				targetSize = new(
					targetSize.Width * scaleSize.Width,
					targetSize.Height * scaleSize.Height
				);
				this.childContainer.LayoutTransform = new global::Avalonia.Media.ScaleTransform(
					scaleSize.Width,
					scaleSize.Height
				);
			}

			this.Width = targetSize.Width;
			this.Height = targetSize.Height;

			var targetPosition = this.targetElement.PointToScreen(targetOrgin);

			var useScreenWorkaround = false;
			if (!this.IsLoaded)
			{
				var screens = this.Screens.All;
				if (screens.Count > 1)
				{
					// Avalonia doesn't account for scaling when showing a window
					// See https://github.com/AvaloniaUI/Avalonia/issues/14325
					var scalingZero = screens[0].Scaling;
					useScreenWorkaround = !screens.All(x => x.Scaling == scalingZero);
				}
			}

			if (useScreenWorkaround)
			{
				this.childContainer.IsVisible = false;
				this.Position = global::Avalonia.PixelPoint.Origin;

				// This lets us set the position AFTER the window has been shown
				Dispatcher.UIThread.InvokeAsync(() =>
				{
					this.Position = targetPosition;
					this.childContainer.IsVisible = true;
				});
			}
			else
			{
				this.Position = targetPosition;
			}
		}

		/// <summary>Shows a left, top, right or bottom drop indicator.</summary>
		/// <param name="dockedSide">The <see cref="global::Avalonia.Controls.Dock" /> value indicating on which side the floating popup is attached.</param>
		public void ShowDock(global::Avalonia.Controls.Dock dockedSide) => this.ShowCore(dockedSide);

		/// <summary>Shows a drag drop window.</summary>
		public void ShowDrag() => this.ShowCore(null);

		private void UpdateDragPositionDispatched() => this.UpdateDragPosition();
	}
}
