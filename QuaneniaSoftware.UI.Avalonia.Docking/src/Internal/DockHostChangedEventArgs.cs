using System;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Provides data for the event that a <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockHost"/> raises when it changes.
	/// </summary>
	internal class DockHostChangedEventArgs : EventArgs
	{
	}
}
