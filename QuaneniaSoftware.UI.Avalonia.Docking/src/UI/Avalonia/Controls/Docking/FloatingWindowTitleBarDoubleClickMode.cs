namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a mode for the floating window title bar double-click behavior.
	/// </summary>
	public enum FloatingWindowTitleBarDoubleClickMode
	{
		/// <summary>
		/// Toggles between the maximized and normal states.
		/// </summary>
		ToggleMaximized,
		/// <summary>
		/// Docks the floating window.
		/// </summary>
		Dock,
	}
}
