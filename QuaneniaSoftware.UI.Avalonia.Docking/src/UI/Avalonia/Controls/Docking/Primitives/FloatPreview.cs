using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives {
	/// <summary>
	/// Represents a preview for where a <see cref="DockingWindow"/> will float.
	/// </summary>
	public class FloatPreview : TemplatedControl {
	}
}
