namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Defines an interface that provides drop target capabilities.
	/// </summary>
	public interface IDockTarget
	{
		/// <summary>
		/// Gets the DockHost associated with the dock target.
		/// </summary>
		DockHost DockHost { get; }

		/// <summary>
		/// Gets the DockSite associated with the dock target.
		/// </summary>
		DockSite DockSite { get; }

		/// <summary>
		/// Returns the state of the dock target one docking would occur for the specified side.
		/// </summary>
		/// <param name="side">
		/// The side being queried; or <see langword="null"/> to query for an un-sided state.
		/// </param>
		/// <returns>The state of the dock target one docking would occur for the specified side.</returns>
		DockingWindowState GetState(global::Avalonia.Controls.Dock? side);
	}
}
