using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the base class of a container that shows a <see cref="DockHost"/> in a <see cref="FloatingWindowControl"/>.
	/// </summary>
	internal abstract class FloatingContainer
	{
		private readonly FloatingWindowControl floatingWindowControl = new FloatingWindowControl();

		protected FloatingContainer(DockHost dockHost)
		{
			DockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));
			dockHost.AddLayoutChangedHandler((_, _) => ApplyDockHost());
			dockHost.AddUpdatedHandler((_, _) => UpdateCanClose());
		}

		/// <summary>Gets the hosted dock host.</summary>
		public DockHost DockHost { get; }

		/// <summary>Gets the floating window control.</summary>
		public FloatingWindowControl GetFloatingWindowControl() => floatingWindowControl;

		/// <summary>Applies the state of the dock host to the floating window control.</summary>
		protected abstract void ApplyDockHost();

		/// <summary>Updates whether the floating window control can close.</summary>
		protected abstract void UpdateCanClose();
	}
}
