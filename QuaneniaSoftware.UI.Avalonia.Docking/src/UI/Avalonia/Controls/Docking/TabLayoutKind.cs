namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Specifies the tab layout kinds.
	/// </summary>
	public enum TabLayoutKind
	{
		/// <summary>
		/// Normal layout.
		/// </summary>
		Normal,

		/// <summary>
		/// Pinned layout.
		/// </summary>
		Pinned,

		/// <summary>
		/// Preview layout.
		/// </summary>
		Preview,
	}
}
