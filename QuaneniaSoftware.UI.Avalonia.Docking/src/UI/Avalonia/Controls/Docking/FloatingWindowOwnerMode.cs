namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents options for setting the floating window owner.
	/// </summary>
	public enum FloatingWindowOwnerMode
	{
		/// <summary>
		/// Uses the default behavior.
		/// </summary>
		Default,

		/// <summary>
		/// Always assigns the floating window owner.
		/// </summary>
		Always,
	}
}
