namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the behavior when a tab is flashing.
	/// </summary>
	public enum TabFlashMode
	{
		/// <summary>
		/// No flash behaviors is used.
		/// </summary>
		None,
		/// <summary>
		/// The tab flashing behavior "blinks" between flash color and highlight color.
		/// </summary>
		Blink,
		/// <summary>
		/// The tab flashing behavior is smooth and uses an animation to fade from the flash color to the highlight
		/// color.
		/// </summary>
		Smooth,
	}
}
