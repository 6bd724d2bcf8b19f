namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the state of a docking window item.
	/// </summary>
	public enum DockingWindowItemKind
	{
		/// <summary>
		/// A document.
		/// </summary>
		Document,

		/// <summary>
		/// A tool.
		/// </summary>
		Tool,
	}
}
