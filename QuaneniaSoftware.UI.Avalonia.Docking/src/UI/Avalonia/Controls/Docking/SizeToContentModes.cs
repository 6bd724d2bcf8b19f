using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Specifies window size to content modes.
	/// </summary>
	[Flags]
	public enum SizeToContentModes
	{
		/// <summary>
		/// No size to content mode.
		/// </summary>
		None = 0,

		/// <summary>
		/// The size to content mode is in effect during a standard MDI host window control state change.
		/// </summary>
		StandardMdi = 1,

		/// <summary>
		/// The size to content mode is in effect during a floating window control state change.
		/// </summary>
		Floating = 2,
	}
}
