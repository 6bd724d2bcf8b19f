using System.Diagnostics.CodeAnalysis;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents options for showing a floating window in the taskbar.
	/// </summary>
	[SuppressMessage("Microsoft.Naming", "CA1702:CompoundWordsShouldBeCasedCorrectly", MessageId = "TaskBar")]
	public enum FloatingWindowShowInTaskBarMode
	{
		/// <summary>
		/// Uses the default behavior.
		/// </summary>
		Default,

		/// <summary>
		/// Never shows the floating window in the taskbar.
		/// </summary>
		Never,

		/// <summary>
		/// Always shows the floating window in the taskbar.
		/// </summary>
		Always,
	}
}
