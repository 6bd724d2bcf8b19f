using System;
using System.Linq;
using Avalonia;
using Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Follows the pointer while a floating window is dragged, resolves the drop target under it, and docks there on release.
	/// </summary>
	internal class UndockingMouseHandlers
	{
		private readonly DockSite dockSite;
		private readonly DockHostLayoutHelper layoutHelper;
		private KeyModifiers keyModifiers;
		private Point pointerPosition;

		public UndockingMouseHandlers(DockSite dockSite, DockHostLayoutHelper layoutHelper)
		{
			this.dockSite = dockSite ?? throw new ArgumentNullException(nameof(dockSite));
			this.layoutHelper = layoutHelper ?? throw new ArgumentNullException(nameof(layoutHelper));
		}

		/// <summary>Updates the pointer position, relative to the dock site.</summary>
		public void UpdatePointerPosition(Point position) => pointerPosition = position;

		/// <summary>Updates the key modifiers; Ctrl prevents docking.</summary>
		public void UpdateKeyModifiers(KeyModifiers modifiers) => keyModifiers = modifiers;

		/// <summary>Ends the drag: docks into the target, or into the container under the pointer when none is given.</summary>
		public void Complete(IDockTarget target)
		{
			if (target == null && !keyModifiers.HasFlag(KeyModifiers.Control) && dockSite.PrimaryDockHost is { } dockHost
				&& dockSite.TranslatePoint(pointerPosition, dockHost) is { } point)
				target = TreeSearch.HitTestDockGuides(dockHost, point);
			dockSite.CompleteFloatingWindowDrag(layoutHelper, target == null, target);
		}
	}
}
