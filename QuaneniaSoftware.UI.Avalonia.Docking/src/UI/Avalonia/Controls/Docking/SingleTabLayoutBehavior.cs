namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents options for layout when only one tab is present in a <see cref="TabbedMdiContainer"/>.
	/// </summary>
	public enum SingleTabLayoutBehavior
	{
		/// <summary>
		/// Hide the TabbedMdiContainer.
		/// </summary>
		Hide,
		/// <summary>
		/// Show the TabbedMdiContainer.
		/// </summary>
		Show,
	}
}
