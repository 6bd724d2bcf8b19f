#if AVALONIA_COMPAT || XPF_COMPAT
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives {
	/// <summary>
	/// Represents a preview for where a <see cref="DockingWindow"/> will dock when dragged.
	/// </summary>
	public class DockPreview : TemplatedControl {
		/// <summary>
		/// Identifies the Geometry dependency property.
		/// </summary>
		public static readonly StyledProperty<Geometry> GeometryProperty = AvaloniaProperty.Register<DockPreview, Geometry>("Geometry");

		/// <summary>
		/// Gets or sets the geometry to use.
		/// </summary>
		public Geometry Geometry {
			set { SetValue(GeometryProperty, value); }
		}
	}
}
#endif
