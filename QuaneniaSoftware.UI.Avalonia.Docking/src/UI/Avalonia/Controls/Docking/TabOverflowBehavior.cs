namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Specifies the behavior when the tab strip overflows.
	/// Options include using a menu, shrinking, or displaying scroll arrows.
	/// </summary>
	public enum TabOverflowBehavior
	{
		/// <summary>
		/// No behavior on tab overflow.
		/// </summary>
		None,
		/// <summary>
		/// Uses the overflow menu when tabs overflow.
		/// </summary>
		Menu,
		/// <summary>
		/// Tabs shrink to fit when they overflow.
		/// </summary>
		Shrink,
		/// <summary>
		/// Tabs shrink to fit when they overflow and the overflow menu is displayed.
		/// </summary>
		ShrinkWithMenu,
		/// <summary>
		/// Uses the scroll buttons when tabs overflow.
		/// </summary>
		Scroll,
		/// <summary>
		/// Uses the scroll buttons and overflow menu when tabs overflow.
		/// </summary>
		ScrollWithMenu,
	}
}
