using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Shows a floating <see cref="DockHost"/> in a chromed window, and keeps the window in step with the host.
	/// </summary>
	internal abstract class DockHostLayoutHelper
	{
		private readonly ChromedWindow chromedWindow;

		protected DockHostLayoutHelper(DockHost dockHost)
		{
			DockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));
			chromedWindow = CreateChromedWindow();
			chromedWindow.Closing += (_, e) => e.Cancel = !OnClosing();
			chromedWindow.PositionChanged += (_, e) =>
			{
				if (chromedWindow.IsVisible && DockSite != null && chromedWindow.WindowState == WindowState.Normal)
					DockHost.SetFloatingLocation(DockSite.PointToClient(e.Point));
			};
			chromedWindow.SizeChanged += (_, e) =>
			{
				if (chromedWindow.IsVisible && chromedWindow.WindowState == WindowState.Normal)
					DockHost.SetFloatingSize(e.NewSize);
			};
			chromedWindow.DragMoved += (_, e) =>
			{
				// A host that holds its windows back until the drop is not shown; its location follows the drag
				if (DockHost.HasDeferredContent() && DockSite != null && (e.UpdatedWindowPosition ?? e.GetWindowPosition()) is { } position)
					DockHost.SetFloatingLocation(DockSite.PointToClient(position));
			};
			chromedWindow.PropertyChanged += (_, e) =>
			{
				if (e.Property == Window.WindowStateProperty)
					DockHost.DockState = chromedWindow.WindowState;
			};
			OnChromedWindowChanged(null, chromedWindow);
		}

		/// <summary>Gets the floating host.</summary>
		public DockHost DockHost { get; }

		/// <summary>Gets the site of the host.</summary>
		public DockSite DockSite => DockHost.DockSite;

		/// <summary>Gets the chromed window.</summary>
		public ChromedWindow GetChromedWindow() => chromedWindow;

		/// <summary>Gets or sets how far the pointer had moved from its press when the window was placed for a drag.</summary>
		public Vector DragOffset { get; set; }

		/// <summary>Starts a drag of the window from the pointer press; the window of a host that holds its windows back stays hidden.</summary>
		public void BeginDrag(PointerPressedEventArgs e, PixelPoint? pointerScreenPosition)
		{
			if (DockHost.HasDeferredContent())
				CorrectInitialWindowState();
			else if (!chromedWindow.IsVisible)
				return;
			if (pointerScreenPosition == null && DragOffset != default && e?.Source is Visual source && TopLevel.GetTopLevel(source) is { } topLevel)
				pointerScreenPosition = topLevel.PointToScreen(e.GetPosition(topLevel) + DragOffset);
			DragOffset = default;
			chromedWindow.BeginDrag(e, pointerScreenPosition);
		}

		/// <summary>Closes the window.</summary>
		public void Close()
		{
			chromedWindow.Content = null;
			chromedWindow.Close();
		}

		/// <summary>Brings the window in step with the host.</summary>
		public void Refresh()
		{
			chromedWindow.Title = DockHost.GetWindows().OrderByDescending(x => x.IsSelected).Select(x => x.Title).FirstOrDefault();
			HydrateChromedWindow();
			HydrateObservers();
			HydrateWindowState();
		}

		/// <summary>Gives a shown window the size and position that the host holds.</summary>
		public void ApplyBounds()
		{
			if (chromedWindow.IsVisible)
				CorrectInitialWindowState();
		}

		/// <summary>Shows the window.</summary>
		public abstract void ShowChromedWindow(bool snapToScreen, bool activateWindow, bool sizeToContent);

		protected abstract ChromedWindow CreateChromedWindow();

		protected abstract PixelPoint? GetMouseScreenPosition();

		protected abstract void HydrateChromedWindow();

		protected abstract void HydrateObservers();

		protected abstract void HydrateWindowState();

		protected abstract void UpdateChromedWindowTitleBarButtons();

		protected abstract void UpdateMinMaxButtonState();

		protected abstract void UpdateWin32CloseButtonState();

		protected virtual void OnChromedWindowChanged(Window oldWindow, Window newWindow)
		{
		}

		/// <summary>Gives the window the size and position that the host holds, centred over the site when it holds none.</summary>
		protected void CorrectInitialWindowState()
		{
			var size = DockHost.GetFloatingWindowSize();
			chromedWindow.Width = Math.Max(100, size.Width);
			chromedWindow.Height = Math.Max(60, size.Height);
			var location = DockHost.GetFloatingWindowLocation();
			var dockSite = DockSite;
			if (dockSite != null && TopLevel.GetTopLevel(dockSite) is { } topLevel)
			{
				var origin = location ?? new Point((dockSite.Bounds.Width - chromedWindow.Width) / 2, (dockSite.Bounds.Height - chromedWindow.Height) / 2);
				chromedWindow.Position = dockSite.PointToScreen(origin);
			}
			chromedWindow.WindowStartupLocation = WindowStartupLocation.Manual;
		}

		/// <summary>Moves the window so that it lies within the working area of its screen.</summary>
		protected void SnapToScreen()
		{
			var screen = chromedWindow.Screens.ScreenFromPoint(chromedWindow.Position) ?? chromedWindow.Screens.Primary;
			if (screen == null)
				return;
			var area = screen.WorkingArea;
			var width = (int)(chromedWindow.Width * screen.Scaling);
			var height = (int)(chromedWindow.Height * screen.Scaling);
			var x = Math.Max(area.X, Math.Min(area.Right - width, chromedWindow.Position.X));
			var y = Math.Max(area.Y, Math.Min(area.Bottom - height, chromedWindow.Position.Y));
			chromedWindow.Position = new PixelPoint(x, y);
		}

		private bool OnClosing()
		{
			if (DockSite is not { } dockSite || DockHost.IsEmpty)
				return true;
			dockSite.DockingManager.Close(DockHost.GetWindows().ToArray(), CloseReason.Undefined, false, true);
			return false;
		}
	}
}
