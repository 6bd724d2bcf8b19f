/*
 * Turns each window of an auto-hidden container into an AutoHideTabItem tab. Every item gets its
 * own tab, so a window is never used as its own container. Each tab takes the window as its data
 * context, copies the group's "vertical" class, and shows the window's title, which follows later
 * title changes.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>
	/// Represents the tabs of the windows of one auto-hidden container.
	/// </summary>
	public class AutoHideTabGroup : ItemsControl
	{
		/// <inheritdoc/>
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) => new AutoHideTabItem();

		/// <inheritdoc/>
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey)
		{
			// All items share the default recycle key, so any tab can be reused for any window.
			recycleKey = DefaultRecycleKey;
			return true;
		}

		/// <inheritdoc/>
		protected override void PrepareContainerForItemOverride(Control container, object item, int index)
		{
			base.PrepareContainerForItemOverride(container, item, index);
			// Items that are not DockingWindow objects keep only what the base preparation gives
			// them.
			if (container is AutoHideTabItem tabItem && item is DockingWindow window)
			{
				tabItem.DataContext = window;
				// The class is copied when the tab is prepared and is not bound, so it reflects
				// the group's classes at that moment.
				tabItem.Classes.Set("vertical", Classes.Contains("vertical"));
				tabItem.Bind(ContentControl.ContentProperty, window.GetObservable(DockingWindow.TitleProperty));
			}
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new AutoHideTabGroupAutomationPeer(this);
	}
}
