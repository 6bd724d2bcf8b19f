/*
 * Delays opening and closing a dock host's auto-hide popup so that moving the pointer between tabs
 * and the popup doesn't make it flicker. Pointer enter and exit calls for tabs and for the popup
 * update a pointer-over flag and a pending tool window, then start or stop two dispatcher timers.
 * When the open timer fires, it activates the pending window. When the close timer fires, it
 * checks the host state again and closes the popup only if that state still calls for it.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Avalonia.Threading;

namespace QuaneniaSoftware.Internal;

internal class AutoHidePopupDelayController
{
	private readonly DockHost dockHost;

	private bool isPointerOverPopup;

	private DispatcherTimer? closeTimer;

	private DispatcherTimer? openTimer;

	private ToolWindow? pendingToolWindow;

	/// <summary>
	/// Both delays come from the dock site, default to 500 ms for closing and 200 ms for opening
	/// when there is no site, and are never shorter than 100 ms.
	/// </summary>
	private double CloseDelay => Math.Max(100.0, dockHost.DockSite?.AutoHidePopupCloseDelay ?? 500.0);

	private double OpenDelay => Math.Max(100.0, dockHost.DockSite?.AutoHidePopupOpenDelay ?? 200.0);

	public AutoHidePopupDelayController(DockHost dockHost)
	{
		this.dockHost = dockHost ?? throw new ArgumentNullException("dockHost");
	}

	private void OnCloseTimerTick(object sender, EventArgs e)
	{
		StopCloseTimer();
		// Closes when the open popup is neither hovered nor about to be replaced by a pending
		// window, or when the shown window differs from the pending one and the popup isn't
		// holding focus.
		if ((dockHost.IsAutoHidePopupOpen && !isPointerOverPopup && pendingToolWindow == null) || (dockHost.AutoHidePopupToolWindow != pendingToolWindow && !dockHost.IsAutoHidePopupHoldingFocus()))
		{
			dockHost.CloseAutoHidePopup(false, false);
		}
	}

	private void OnOpenTimerTick(object sender, EventArgs e)
	{
		StopOpenTimer();
		pendingToolWindow?.Activate(false);
	}

	private void StartCloseTimer()
	{
		if (closeTimer == null)
		{
			closeTimer = new DispatcherTimer();
			closeTimer.Tick += OnCloseTimerTick;
		}
		// A close timer that is already running is left alone, so repeated exits don't push the
		// close further out.
		if (!closeTimer.IsEnabled)
		{
			closeTimer.Interval = TimeSpan.FromMilliseconds(CloseDelay);
			closeTimer.Start();
		}
	}

	private void StartOpenTimer()
	{
		// Unlike the close timer, every call restarts the open delay, so the delay counts from the
		// last tab hovered.
		StopOpenTimer();
		if (openTimer == null)
		{
			openTimer = new DispatcherTimer();
			openTimer.Tick += OnOpenTimerTick;
		}
		openTimer.Interval = TimeSpan.FromMilliseconds(OpenDelay);
		openTimer.Start();
	}

	private void StopCloseTimer()
	{
		closeTimer?.Stop();
	}

	private void StopOpenTimer()
	{
		openTimer?.Stop();
	}

	public void OnPopupPointerEntered()
	{
		isPointerOverPopup = true;
		if (dockHost.IsAutoHidePopupOpen)
		{
			StopCloseTimer();
		}
	}

	public void OnPopupPointerExited()
	{
		isPointerOverPopup = false;
		if (dockHost.IsAutoHidePopupOpen && dockHost.DockSite != null && !dockHost.IsAutoHidePopupHoldingFocus())
		{
			StartCloseTimer();
		}
	}

	public void OnTabPointerEntered(ToolWindow? toolWindow, bool isForced)
	{
		isPointerOverPopup = false;
		if (toolWindow != null && dockHost.AutoHidePopupToolWindow == toolWindow)
		{
			StopCloseTimer();
		}
		if (toolWindow != null && dockHost.DockSite != null && (isForced || dockHost.DockSite.AutoHidePopupOpensOnMouseHover))
		{
			// Hovering the tab of the window already shown queues nothing and leaves any earlier
			// pending window in place.
			if (dockHost.AutoHidePopupToolWindow != toolWindow)
			{
				pendingToolWindow = toolWindow;
				StartOpenTimer();
			}
		}
		else
		{
			pendingToolWindow = null;
			StopOpenTimer();
		}
	}

	public void OnTabPointerExited(ToolWindow? toolWindow, bool isForced)
	{
		isPointerOverPopup = false;
		pendingToolWindow = null;
		StopOpenTimer();
		if (dockHost.IsAutoHidePopupOpen && dockHost.DockSite != null && !dockHost.IsAutoHidePopupHoldingFocus() && (isForced || dockHost.DockSite.AutoHidePopupOpensOnMouseHover || (toolWindow != null && !toolWindow.IsActive)))
		{
			StartCloseTimer();
		}
	}
}
