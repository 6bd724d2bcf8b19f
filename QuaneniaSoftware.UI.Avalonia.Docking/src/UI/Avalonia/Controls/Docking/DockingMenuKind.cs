namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Specifies a docking menu kind.
	/// </summary>
	public enum DockingMenuKind
	{
		/// <summary>
		/// An unknown docking menu kind.
		/// </summary>
		Unknown,

		/// <summary>
		/// The auto-hide context menu for a DockTabStrip.
		/// </summary>
		AutoHideContextMenu,

		/// <summary>
		/// The context menu of a <see cref="StandardMdiWindowControl"/>.
		/// </summary>
		StandardMdiWindowControlContextMenu,

		/// <summary>
		/// The overflow menu of a <see cref="TabbedMdiContainer"/>.
		/// </summary>
		TabbedMdiContainerOverflowMenu,

		/// <summary>
		/// The tab item context menu of a <see cref="TabbedMdiContainer"/>.
		/// </summary>
		TabbedMdiContainerTabContextMenu,

		/// <summary>
		/// The overflow menu of a <see cref="ToolWindowContainer"/>.
		/// </summary>
		ToolWindowContainerOverflowMenu,

		/// <summary>
		/// The tab item context menu of a <see cref="ToolWindowContainer"/>.
		/// </summary>
		ToolWindowContainerTabContextMenu,

		/// <summary>
		/// The context menu of a <see cref="ToolWindowContainer"/>.
		/// </summary>
		WindowControlContextMenu,
	}
}
