namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Specifies the edge or corner at which a window is resized.
	/// </summary>
	public enum ResizeOperation
	{
		/// <summary>The top edge.</summary>
		North,

		/// <summary>The top right corner.</summary>
		Northeast,

		/// <summary>The right edge.</summary>
		East,

		/// <summary>The bottom right corner.</summary>
		Southeast,

		/// <summary>The bottom edge.</summary>
		South,

		/// <summary>The bottom left corner.</summary>
		Southwest,

		/// <summary>The left edge.</summary>
		West,

		/// <summary>The top left corner.</summary>
		Northwest,
	}
}
