namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Specifies the kinds of tab highlighting states.
	/// </summary>
	public enum TabHighlightKind
	{
		/// <summary>
		/// Not highlighted.
		/// </summary>
		None,

		/// <summary>
		/// The tab is highlighted because it is in preview state.
		/// </summary>
		Preview,

		/// <summary>
		/// The tab is highlighted because the pointer is over it.
		/// </summary>
		PointerOver,

		/// <summary>
		/// The tab is highlighted because the pointer is over it and it is in preview state.
		/// </summary>
		PreviewPointerOver,

		/// <summary>
		/// The tab is highlighted because it is active and selected.
		/// </summary>
		ActiveSelected,

		/// <summary>
		/// The tab is highlighted because it is active, selected, and in preview state.
		/// </summary>
		PreviewActiveSelected,

		/// <summary>
		/// The tab is highlighted because it is inactive and selected.
		/// </summary>
		InactiveSelected,
	}
}
