using System.Collections.Generic;
using QuaneniaSoftware.Internal;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Defines the contract of a host that shows document windows (multiple document interface).
	/// </summary>
	internal interface IMdiHost : ITreeNode, IDockTarget
	{
		/// <summary>Gets or sets the <see cref="DockHost"/> that owns the MDI host.</summary>
		new DockHost DockHost { get; set; }

		/// <summary>Gets the primary (most recently active) window of the host.</summary>
		DockingWindow PrimaryWindow { get; }

		/// <summary>Adds the specified windows.</summary>
		void AddRange(IEnumerable<DockingWindow> windows);

		/// <summary>Brings the specified window to the front.</summary>
		void BringToFront(DockingWindow window);

		/// <summary>Creates an empty host of the same kind for a floating dock host.</summary>
		IMdiHost CloneForFloatingDockHost();

		/// <summary>Called after the owning dock host was updated.</summary>
		void NotifyDockHostInvalidated();

		/// <summary>Removes the specified window, optionally leaving a breadcrumb where it was.</summary>
		void Remove(DockingWindow window, bool keepBreadcrumb);

		/// <summary>Places the window at its default location within the host.</summary>
		bool RestoreToDefaultLocation(DockingWindow window);
	}
}
