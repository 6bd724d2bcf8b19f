using System;
using QuaneniaSoftware.Internal;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Represents a window whose chrome the application controls, which reports the drags of its title bar.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_TitleBar", typeof(Control))]
	public class ChromedWindow : Window
	{
		private WindowDragMoveSession dragSession;
		private Control titleBar;
		private Button minimizeButton, maximizeButton, restoreButton, closeButton;

		/// <summary>Identifies the <see cref="IsCloseButtonAllowed"/> property.</summary>
		public static readonly StyledProperty<bool> IsCloseButtonAllowedProperty = AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsCloseButtonAllowed), true);

		/// <summary>Identifies the <see cref="IsMaximizeButtonAllowed"/> property.</summary>
		public static readonly StyledProperty<bool> IsMaximizeButtonAllowedProperty = AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsMaximizeButtonAllowed), true);

		/// <summary>Identifies the <see cref="IsMinimizeButtonAllowed"/> property.</summary>
		public static readonly StyledProperty<bool> IsMinimizeButtonAllowedProperty = AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsMinimizeButtonAllowed), true);

		/// <summary>Identifies the <see cref="IsRestoreButtonAllowed"/> property.</summary>
		public static readonly StyledProperty<bool> IsRestoreButtonAllowedProperty = AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsRestoreButtonAllowed), true);

		/// <summary>Identifies the <see cref="IsTitleBarVisible"/> property.</summary>
		public static readonly StyledProperty<bool> IsTitleBarVisibleProperty = AvaloniaProperty.Register<ChromedWindow, bool>(nameof(IsTitleBarVisible), true);

		/// <summary>Initializes a new instance of the <see cref="ChromedWindow"/> class.</summary>
		public ChromedWindow()
		{
			Win32Properties.AddWndProcHookCallback(this, WndProc);
		}

		/// <summary>Gets or sets whether the close button is allowed.</summary>
		public bool IsCloseButtonAllowed { get => GetValue(IsCloseButtonAllowedProperty); set => SetValue(IsCloseButtonAllowedProperty, value); }

		/// <summary>Gets or sets whether the maximize button is allowed.</summary>
		public bool IsMaximizeButtonAllowed { get => GetValue(IsMaximizeButtonAllowedProperty); set => SetValue(IsMaximizeButtonAllowedProperty, value); }

		/// <summary>Gets or sets whether the minimize button is allowed.</summary>
		public bool IsMinimizeButtonAllowed { get => GetValue(IsMinimizeButtonAllowedProperty); set => SetValue(IsMinimizeButtonAllowedProperty, value); }

		/// <summary>Gets or sets whether the restore button is allowed.</summary>
		public bool IsRestoreButtonAllowed { get => GetValue(IsRestoreButtonAllowedProperty); set => SetValue(IsRestoreButtonAllowedProperty, value); }

		/// <summary>Gets or sets whether the window shows its title bar.</summary>
		public bool IsTitleBarVisible { get => GetValue(IsTitleBarVisibleProperty); set => SetValue(IsTitleBarVisibleProperty, value); }

		/// <summary>Occurs when a drag of the window starts.</summary>
		public event EventHandler<UndockingMouseEventArgs> DragStarted;

		/// <summary>Occurs when the window is dragged.</summary>
		public event EventHandler<UndockingMouseEventArgs> DragMoved;

		/// <summary>Occurs when a drag of the window ends.</summary>
		public event EventHandler<UndockingMouseReleasedEventArgs> DragStopped;

		/// <summary>Occurs when a pointer button is released over the title bar.</summary>
		public event EventHandler<PointerReleasedEventArgs> TitleBarPointerReleased;

		/// <summary>Starts a drag that moves the window with the pointer and raises the drag events.</summary>
		/// <param name="e">The pointer press that starts the drag.</param>
		/// <param name="pointerScreenPosition">The screen position of the pointer to which the window position belongs, or <c>null</c> for that of the press.</param>
		internal void BeginDrag(PointerPressedEventArgs e, PixelPoint? pointerScreenPosition)
		{
			if (e == null)
				return;
			dragSession?.Dispose();
			var session = dragSession = new WindowDragMoveSession(this, e, pointerScreenPosition);
			OnDragStarted(CreateDragArgs(session, null));
			session.OnDragMove(s =>
			{
				var args = CreateDragArgs(s, null);
				OnDragMove(args);
				if (args.UpdatedWindowPosition is { } position)
					s.CurrentWindowScreenPosition = position;
			});
			session.OnDragComplete(s =>
			{
				dragSession = null;
				OnDragStopped((UndockingMouseReleasedEventArgs)CreateDragArgs(s, !s.Canceled));
			});
		}

		private UndockingMouseEventArgs CreateDragArgs(IDragSession session, bool? isUndocking)
		{
			var cursor = session.CurrentPointerScreenPosition;
			var pointer = cursor != null ? this.PointToClient(cursor.Value) : default;
			var modifiers = (session.IsCtrlKeyDown ? KeyModifiers.Control : KeyModifiers.None) | (session.IsShiftKeyDown ? KeyModifiers.Shift : KeyModifiers.None);
			var windowPosition = session.CurrentWindowScreenPosition ?? Position;
			return isUndocking is { } undocking
				? new UndockingMouseReleasedEventArgs(pointer, modifiers, cursor, windowPosition, undocking)
				: new UndockingMouseEventArgs(pointer, modifiers, cursor, windowPosition);
		}

		/// <summary>Called when a drag of the window starts.</summary>
		internal virtual void OnDragStarted(UndockingMouseEventArgs e) => DragStarted?.Invoke(this, e);

		/// <summary>Called when the window is dragged.</summary>
		internal virtual void OnDragMove(UndockingMouseEventArgs e) => DragMoved?.Invoke(this, e);

		/// <summary>Called when a drag of the window ends.</summary>
		internal virtual void OnDragStopped(UndockingMouseReleasedEventArgs e) => DragStopped?.Invoke(this, e);

		/// <summary>Raises <see cref="TitleBarPointerReleased"/>.</summary>
		protected void OnTitleBarPointerReleased(PointerReleasedEventArgs e) => TitleBarPointerReleased?.Invoke(this, e);

		/// <summary>Processes a Win32 window message; the base handles none.</summary>
		protected virtual IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, ref bool handled) => IntPtr.Zero;

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			if (titleBar != null)
			{
				titleBar.PointerPressed -= OnTitleBarPointerPressed;
				titleBar.PointerReleased -= OnTitleBarPointerReleased;
			}
			titleBar = e.NameScope.Find<Control>("PART_TitleBar");
			if (titleBar != null)
			{
				titleBar.PointerPressed += OnTitleBarPointerPressed;
				titleBar.PointerReleased += OnTitleBarPointerReleased;
			}
			minimizeButton = FindButton(e, "PART_MinimizeButton", minimizeButton, () => WindowState = WindowState.Minimized);
			maximizeButton = FindButton(e, "PART_MaximizeButton", maximizeButton, () => WindowState = WindowState.Maximized);
			restoreButton = FindButton(e, "PART_RestoreButton", restoreButton, () => WindowState = WindowState.Normal);
			closeButton = FindButton(e, "PART_CloseButton", closeButton, Close);
			UpdateButtons();
		}

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == WindowStateProperty || change.Property == IsMaximizeButtonAllowedProperty || change.Property == IsMinimizeButtonAllowedProperty
				|| change.Property == IsRestoreButtonAllowedProperty || change.Property == IsCloseButtonAllowedProperty)
				UpdateButtons();
		}

		private static Button FindButton(TemplateAppliedEventArgs e, string name, Button oldButton, Action action)
		{
			if (oldButton != null)
				oldButton.Click -= OnCaptionButtonClick;
			var button = e.NameScope.Find<Button>(name);
			if (button != null)
			{
				button.Tag = action;
				button.Click += OnCaptionButtonClick;
			}
			return button;
		}

		private static void OnCaptionButtonClick(object sender, RoutedEventArgs e) => ((sender as Button)?.Tag as Action)?.Invoke();

		private void UpdateButtons()
		{
			if (minimizeButton != null)
				minimizeButton.IsVisible = IsMinimizeButtonAllowed && WindowState != WindowState.Minimized;
			if (maximizeButton != null)
				maximizeButton.IsVisible = IsMaximizeButtonAllowed && WindowState == WindowState.Normal;
			if (restoreButton != null)
				restoreButton.IsVisible = IsRestoreButtonAllowed && WindowState != WindowState.Normal;
			if (closeButton != null)
				closeButton.IsVisible = IsCloseButtonAllowed;
		}

		private void OnTitleBarPointerPressed(object sender, PointerPressedEventArgs e)
		{
			if (e.Source is Visual source && source.FindAncestorOfType<Button>(true) != null)
				return;
			if (e.ClickCount == 1 && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
				BeginDrag(e, null);
		}

		private void OnTitleBarPointerReleased(object sender, PointerReleasedEventArgs e) => OnTitleBarPointerReleased(e);
	}
}
