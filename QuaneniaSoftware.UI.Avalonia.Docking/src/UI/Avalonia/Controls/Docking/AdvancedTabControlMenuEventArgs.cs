using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Provides arguments for an event raised when a tab item's menu is opening.
	/// </summary>
	public class AdvancedTabControlMenuEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the menu.
		/// </summary>
		public global::Avalonia.Controls.MenuFlyout Menu { get; set; }

		/// <summary>
		/// Gets the tab item.
		/// </summary>
		public AdvancedTabItem TabItem { get; internal init; }
	}
}
