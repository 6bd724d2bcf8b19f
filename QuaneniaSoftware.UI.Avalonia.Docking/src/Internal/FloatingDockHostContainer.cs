/*
 * Wraps a dock host in a floating window control and maps the host's state onto the window's title
 * bar and caption buttons; the close button can also be refreshed on its own when closability
 * changes.
 */
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// A floating container that hosts a <see cref="DockHost"/> within its floating window control.
	/// </summary>
	internal class FloatingDockHostContainer : FloatingContainer
	{
		public FloatingDockHostContainer(DockHost dockHost) : base(dockHost)
		{
			// The dock host handed to the base also becomes the window's content.
			this.GetFloatingWindowControl().Content = dockHost;
		}

		protected override void ApplyDockHost()
		{
			var dockHost = DockHost;
			if (dockHost != null)
			{
				var floatingWindowControl = GetFloatingWindowControl();
				if (floatingWindowControl != null)
				{
					// The title bar is shown only while the dock host contains floating docking
					// windows.
					floatingWindowControl.HasTitleBar = dockHost.ContainsFloatingDockingWindows();
					floatingWindowControl.IsMinimizeButtonAllowed = false;
					// Restore is the only size button allowed; minimize and maximize are not.
					floatingWindowControl.IsRestoreButtonAllowed = true;
					floatingWindowControl.IsMaximizeButtonAllowed = false;
					floatingWindowControl.IsCloseButtonAllowed = dockHost.CanClose;
				}
			}
		}

		/// <summary>
		/// Reapplies only the close-button rule from ApplyDockHost, and does nothing without a dock
		/// host or window control.
		/// </summary>
		protected override void UpdateCanClose()
		{
			var dockHost = DockHost;
			if (dockHost != null)
			{
				var floatingWindowControl = GetFloatingWindowControl();
				if (floatingWindowControl != null)
					floatingWindowControl.IsCloseButtonAllowed = dockHost.CanClose;
			}
		}
	}
}
