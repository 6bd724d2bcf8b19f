namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the window control that shows a floating dock host inside another window.
	/// </summary>
	public class FloatingWindowControl : WindowControl
	{
		/// <inheritdoc/>
		protected override System.Type StyleKeyOverride => typeof(WindowControl);
	}
}
