namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the kind of MDI hosting support offered by a dock host.
	/// </summary>
	public enum MdiKind
	{
		/// <summary>
		/// MDI hosting is not supported.
		/// </summary>
		None,

		/// <summary>
		/// Tabbed MDI hosting is supported.
		/// </summary>
		Tabbed,

		/// <summary>
		/// Standard MDI hosting is supported.
		/// </summary>
		Standard,
	}
}
