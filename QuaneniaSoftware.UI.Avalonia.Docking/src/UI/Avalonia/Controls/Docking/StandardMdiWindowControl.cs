/*
 * Gives one inner MDI window its interactive frame. A left-button press on the title bar or within
 * five units of an edge captures the pointer and records the start point and bounds. Pointer moves
 * then set Left and Top, or Width and Height, relative to those recorded values, and releasing
 * stores the result as RestoredBounds while the window is normal. Changes to Left or Top
 * invalidate a StandardMdiPanel parent, and changes to the window state or to RestoredBounds make
 * ControlHost lay out all of its windows again. Template buttons switch the state or close the
 * bound DockingWindow.
 */
using System;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the inner window of a document in a <see cref="StandardMdiHost"/>: its title bar moves it, its edges resize it,
	/// and its buttons minimize, maximize, restore and close it.
	/// </summary>
	[TemplatePart("PART_TitleBar", typeof(Control))]
	[TemplatePart("PART_MinimizeButton", typeof(Button))]
	[TemplatePart("PART_MaximizeButton", typeof(Button))]
	[TemplatePart("PART_RestoreButton", typeof(Button))]
	[TemplatePart("PART_CloseButton", typeof(Button))]
	[PseudoClasses(":minimized", ":maximized")]
	public class StandardMdiWindowControl : WindowControl
	{
		/// <summary>
		/// Width of the band along each edge in which a press starts a resize and the cursor
		/// changes.
		/// </summary>
		private const double ResizeBorder = 5;
		/// <summary>
		/// Kept in the parent's coordinates, so moving the window itself does not shift the
		/// reference point.
		/// </summary>
		private Point dragStart;
		/// <summary>
		/// Left, Top and actual size at press time; every move is computed from these rather than
		/// step by step.
		/// </summary>
		private Rect dragBounds;
		/// <summary>
		/// Edge directions from GetResizeEdges; when both are zero, the drag moves the window
		/// instead of resizing it.
		/// </summary>
		private int dragX, dragY;
		private bool isDragging;
		private Button maximizeButton, minimizeButton, restoreButton;
		private Control titleBar;

		#region Properties

		/// <summary>Identifies the <see cref="ContextContent"/> property.</summary>
		public static readonly StyledProperty<object> ContextContentProperty = AvaloniaProperty.Register<StandardMdiWindowControl, object>(nameof(ContextContent));

		/// <summary>Identifies the <see cref="ContextContentTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> ContextContentTemplateProperty = AvaloniaProperty.Register<StandardMdiWindowControl, IDataTemplate>(nameof(ContextContentTemplate));

		/// <summary>Identifies the <see cref="IsReadOnly"/> property.</summary>
		public static readonly StyledProperty<bool> IsReadOnlyProperty = AvaloniaProperty.Register<StandardMdiWindowControl, bool>(nameof(IsReadOnly));

		/// <summary>Identifies the <see cref="Left"/> property.</summary>
		public static readonly StyledProperty<double> LeftProperty = AvaloniaProperty.Register<StandardMdiWindowControl, double>(nameof(Left));

		/// <summary>Identifies the <see cref="Top"/> property.</summary>
		public static readonly StyledProperty<double> TopProperty = AvaloniaProperty.Register<StandardMdiWindowControl, double>(nameof(Top));

		static StandardMdiWindowControl()
		{
			// Only a StandardMdiPanel parent is invalidated; with any other visual parent the
			// change has no layout effect here.
			LeftProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => (x.GetVisualParent() as StandardMdiPanel)?.InvalidateMeasure());
			TopProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => (x.GetVisualParent() as StandardMdiPanel)?.InvalidateMeasure());
			WindowStateProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => x.OnWindowStateChanged());
			// The host applies RestoredBounds to normal windows during layout, so a change must
			// trigger a layout pass.
			RestoredBoundsProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => x.ControlHost?.UpdateWindowLayouts());
			IsMinimizeButtonAllowedProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => x.UpdateButtons());
			IsMaximizeButtonAllowedProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => x.UpdateButtons());
			IsRestoreButtonAllowedProperty.Changed.AddClassHandler<StandardMdiWindowControl>((x, _) => x.UpdateButtons());
		}

		/// <summary>Initializes a new instance of the <see cref="StandardMdiWindowControl"/> class.</summary>
		public StandardMdiWindowControl()
		{
			// Tunnel routing runs this before the window's content sees the press, so a click
			// anywhere inside the window activates its document.
			AddHandler(PointerPressedEvent, (_, _) => Activate(), RoutingStrategies.Tunnel);
		}

		/// <summary>Gets or sets the context content of the title bar.</summary>
		public object ContextContent { get => GetValue(ContextContentProperty); set => SetValue(ContextContentProperty, value); }

		/// <summary>Gets or sets the template of the context content.</summary>
		public IDataTemplate ContextContentTemplate { get => GetValue(ContextContentTemplateProperty); set => SetValue(ContextContentTemplateProperty, value); }

		/// <summary>Gets or sets the host of the window.</summary>
		public StandardMdiHost ControlHost { get; set; }

		/// <summary>Gets or sets whether the document is read-only.</summary>
		public bool IsReadOnly { get => GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

		/// <summary>Gets or sets the left position within the host.</summary>
		public double Left { get => GetValue(LeftProperty); set => SetValue(LeftProperty, value); }

		/// <summary>Gets or sets the top position within the host.</summary>
		public double Top { get => GetValue(TopProperty); set => SetValue(TopProperty, value); }

		#endregion

		#region Methods

		/// <summary>Activates the document of the window, which brings the window to the front.</summary>
		public override bool Activate()
		{
			// Without a DockingWindow as data context, the window falls back to the base
			// activation.
			if (DataContext is not DockingWindow window)
				return base.Activate();
			// An already active window is not activated again, but true is still returned.
			if (!window.IsActive)
				window.Activate(true);
			return true;
		}

		/// <summary>Gets which edges of the window lie under the point: -1 the left or top one, 1 the right or bottom one.</summary>
		private (int X, int Y) GetResizeEdges(Point point)
		{
			// Minimized and maximized windows report no edges, so they show no resize cursor and
			// cannot be resized.
			if (WindowState != WindowState.Normal)
				return default;
			var size = Bounds.Size;
			// With a width of 300, X = 3 gives -1, X = 297 (beyond 295) gives 1, and anything in
			// between gives 0; at a corner both values are nonzero.
			return (point.X < ResizeBorder ? -1 : point.X > size.Width - ResizeBorder ? 1 : 0, point.Y < ResizeBorder ? -1 : point.Y > size.Height - ResizeBorder ? 1 : 0);
		}

		private void OnWindowStateChanged()
		{
			PseudoClasses.Set(":minimized", WindowState == WindowState.Minimized);
			PseudoClasses.Set(":maximized", WindowState == WindowState.Maximized);
			UpdateButtons();
			ControlHost?.UpdateWindowLayouts();
		}

		/// <summary>
		/// A button shows only if it is allowed and would change the state, so a maximized window
		/// hides Maximize but can show Minimize and Restore.
		/// </summary>
		private void UpdateButtons()
		{
			if (minimizeButton != null)
				minimizeButton.IsVisible = IsMinimizeButtonAllowed && WindowState != WindowState.Minimized;
			if (maximizeButton != null)
				maximizeButton.IsVisible = IsMaximizeButtonAllowed && WindowState != WindowState.Maximized;
			if (restoreButton != null)
				restoreButton.IsVisible = IsRestoreButtonAllowed && WindowState != WindowState.Normal;
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			titleBar = e.NameScope.Find<Control>("PART_TitleBar");
			minimizeButton = e.NameScope.Find<Button>("PART_MinimizeButton");
			maximizeButton = e.NameScope.Find<Button>("PART_MaximizeButton");
			restoreButton = e.NameScope.Find<Button>("PART_RestoreButton");
			if (minimizeButton != null)
				minimizeButton.Click += (_, _) => WindowState = WindowState.Minimized;
			if (maximizeButton != null)
				maximizeButton.Click += (_, _) => WindowState = WindowState.Maximized;
			if (restoreButton != null)
				restoreButton.Click += (_, _) => WindowState = WindowState.Normal;
			if (e.NameScope.Find<Button>("PART_CloseButton") is { } closeButton)
				closeButton.Click += (_, _) => (DataContext as DockingWindow)?.Close();
			UpdateButtons();
		}

		/// <inheritdoc/>
		protected override void OnPointerPressed(PointerPressedEventArgs e)
		{
			base.OnPointerPressed(e);
			// Only presses with the left button that the base class or the content have not
			// handled are considered.
			if (e.Handled || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
				return;
			var point = e.GetPosition(this);
			var isOverTitleBar = titleBar != null && e.IsPointerOver(titleBar);
			// A double-click on the title bar toggles between maximized and normal; a minimized
			// window becomes maximized.
			if (isOverTitleBar && e.ClickCount == 2)
			{
				WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
				e.Handled = true;
				return;
			}
			(dragX, dragY) = GetResizeEdges(point);
			// A press inside the window away from the title bar does nothing. A maximized window
			// cannot be dragged, and a minimized one can only be moved by its title bar, since it
			// reports no edges.
			if ((dragX == 0 && dragY == 0 && !isOverTitleBar) || WindowState == WindowState.Maximized)
				return;
			isDragging = true;
			dragStart = e.GetPosition(Parent as Visual);
			dragBounds = new Rect(Left, Top, Bounds.Width, Bounds.Height);
			// Capturing the pointer keeps moves and the release arriving when the pointer leaves
			// the window.
			e.Pointer.Capture(this);
			e.Handled = true;
		}

		/// <inheritdoc/>
		protected override void OnPointerMoved(PointerEventArgs e)
		{
			base.OnPointerMoved(e);
			if (!isDragging)
			{
				var (x, y) = GetResizeEdges(e.GetPosition(this));
				// x == 0 means the top or bottom edge (north-south) and y == 0 the left or right
				// edge (west-east); equal signs mean the top-left or bottom-right corner, and
				// unequal signs the other two corners.
				Cursor = x == 0 && y == 0 ? null : new Cursor(x == 0 ? StandardCursorType.SizeNorthSouth : y == 0 ? StandardCursorType.SizeWestEast
					: x == y ? StandardCursorType.BottomRightCorner : StandardCursorType.BottomLeftCorner);
				return;
			}
			var delta = e.GetPosition(Parent as Visual) - dragStart;
			if (dragX == 0 && dragY == 0)
			{
				// A moved window is kept from going past the left or top edge, but not past the
				// right or bottom.
				Left = Math.Max(0, dragBounds.X + delta.X);
				Top = Math.Max(0, dragBounds.Y + delta.Y);
				return;
			}
			// Multiplying by the edge sign makes a left-edge drag grow the window: with a width of
			// 400, dragging the left edge 50 to the left gives 400 + (-1)(-50) = 450, never below
			// MinWidth.
			var width = Math.Max(MinWidth, dragBounds.Width + dragX * delta.X);
			var height = Math.Max(MinHeight, dragBounds.Height + dragY * delta.Y);
			if (dragX != 0)
			{
				Width = width;
				// For the left edge the right side stays fixed: X = 100 and width 400 give Right =
				// 500, so a width of 450 sets Left = 50. Once the width is clamped, Left stops
				// moving.
				if (dragX < 0)
					Left = dragBounds.Right - width;
			}
			if (dragY != 0)
			{
				Height = height;
				if (dragY < 0)
					Top = dragBounds.Bottom - height;
			}
		}

		/// <inheritdoc/>
		protected override void OnPointerReleased(PointerReleasedEventArgs e)
		{
			base.OnPointerReleased(e);
			if (!isDragging)
				return;
			isDragging = false;
			e.Pointer.Capture(null);
			// Only a normal window updates RestoredBounds, using the actual size where Width or
			// Height was never set; the static handler then makes the host lay the windows out
			// again.
			if (WindowState == WindowState.Normal)
				RestoredBounds = new Rect(Left, Top, double.IsNaN(Width) ? Bounds.Width : Width, double.IsNaN(Height) ? Bounds.Height : Height);
		}

		/// <inheritdoc/>
		protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
		{
			base.OnPointerCaptureLost(e);
			// Losing capture ends the drag without saving RestoredBounds.
			isDragging = false;
		}

		#endregion
	}
}
