namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the context content alignment of something with near and far semantics.
	/// </summary>
	public enum ContextContentAlignment
	{
		/// <summary>
		/// Near semantics.
		/// </summary>
		Near,

		/// <summary>
		/// Far semantics.
		/// </summary>
		Far,
	}
}
