namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>
	/// Defines the behavior when serializing <see cref="DockSite"/> instances.
	/// </summary>
	public enum DockSiteSerializationBehavior
	{
		/// <summary>
		/// Specifies that only tool windows should be serialized. 
		/// This allows a layout that has already been loaded (by the designer, for example), to
		/// have its tool window states serialized along with the DockSite's state.
		/// </summary>
		ToolWindowsOnly,
		/// <summary>
		/// All <see cref="DockingWindow"/> instances in the <see cref="DockSite"/> are serialized.
		/// </summary>
		All,
	}
}
