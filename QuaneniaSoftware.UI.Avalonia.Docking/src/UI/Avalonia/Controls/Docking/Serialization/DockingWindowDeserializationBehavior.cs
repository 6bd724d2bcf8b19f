namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization
{
	/// <summary>
	/// Defines the behavior when loading DockingWindow instances.
	/// </summary>
	public enum DockingWindowDeserializationBehavior
	{
		/// <summary>
		/// Discard information about any missing DockingWindow objects.
		/// </summary>
		Discard,
		/// <summary>
		/// Automatically create DockingWindow objects when possible if they are missing.
		/// </summary>
		AutoCreate,
		/// <summary>
		/// Delay loading the information about a DockingWindow object until a request for a DockingWindow with the
		/// same moniker is received.
		/// </summary>
		LazyLoad,
	}
}
