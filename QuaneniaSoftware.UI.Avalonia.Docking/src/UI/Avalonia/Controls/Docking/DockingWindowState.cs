namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the state of a docking window.
	/// </summary>
	public enum DockingWindowState
	{
		/// <summary>
		/// Docked.
		/// </summary>
		Docked,

		/// <summary>
		/// Document.
		/// </summary>
		Document,

		/// <summary>
		/// Auto-hide.
		/// </summary>
		AutoHide,
	}
}
