namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Specifies how a <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost"/> lays out its content; the order is significant.
	/// </summary>
	internal enum DockHostLayoutKind
	{
		/// <summary>A floating window whose only content is one tool window container, which supplies the title bar.</summary>
		Floating,

		/// <summary>A host inside the dock site, or a floating window holding several containers.</summary>
		Inner,

		/// <summary>A floating window that hosts documents.</summary>
		DocumentHostWindow,
	}
}
