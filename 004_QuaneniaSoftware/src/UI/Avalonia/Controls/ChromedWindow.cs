using System;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Represents a window whose chrome the application controls, which reports the drags of its title bar.
	/// </summary>
	public class ChromedWindow : Window
	{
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
		protected override Type StyleKeyOverride => typeof(Window);
	}
}
