/*
 * Handles pointer input on an auto-hide tab. A left-button press that nothing else has handled
 * activates the window held in the data context. Pointer enter and exit are passed to the
 * auto-hide popup delay controller of the nearest DockHost ancestor.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Input;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents the tab of an auto-hidden window; clicking it slides the window out.
	/// </summary>
	public class AutoHideTabItem : ContentControl
	{
		/// <inheritdoc/>
		protected override void OnPointerPressed(PointerPressedEventArgs e)
		{
			base.OnPointerPressed(e);
			// The base handler runs first. If it marks the event handled, or the press is not a
			// left-button press, the tab does nothing.
			if (!e.Handled && DataContext is DockingWindow window && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed)
			{
				e.Handled = true;
				window.Activate(true);
			}
		}

		/// <inheritdoc/>
		protected override void OnPointerEntered(PointerEventArgs e)
		{
			base.OnPointerEntered(e);
			// With no DockHost ancestor this does nothing. A data context that is not a ToolWindow
			// is passed on as null.
			this.FindAncestorOfType<DockHost>()?.AutoHidePopupDelayController.OnTabPointerEntered(DataContext as ToolWindow, false);
		}

		/// <inheritdoc/>
		protected override void OnPointerExited(PointerEventArgs e)
		{
			base.OnPointerExited(e);
			this.FindAncestorOfType<DockHost>()?.AutoHidePopupDelayController.OnTabPointerExited(DataContext as ToolWindow, false);
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new AutoHideTabItemAutomationPeer(this);
	}
}
