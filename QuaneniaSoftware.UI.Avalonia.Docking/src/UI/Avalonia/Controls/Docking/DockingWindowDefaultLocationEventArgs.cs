using global::Avalonia;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Provides data for the event that asks where a window opens when it has no previous location.
	/// </summary>
	public class DockingWindowDefaultLocationEventArgs : DockingWindowEventArgs
	{
		/// <summary>Initializes a new instance of the <see cref="DockingWindowDefaultLocationEventArgs"/> class.</summary>
		/// <param name="window">The window.</param>
		/// <param name="state">The state in which the window opens.</param>
		public DockingWindowDefaultLocationEventArgs(DockingWindow window, DockingWindowState state)
		{
			Window = window;
			State = state;
		}

		/// <summary>Gets or sets the screen location of the window when it floats.</summary>
		public Point? FloatingLocation { get; set; }

		/// <summary>Gets or sets whether the window floats.</summary>
		public bool ShouldFloat { get; set; }

		/// <summary>Gets or sets the side of <see cref="Target"/> at which the window docks.</summary>
		public Dock? Side { get; set; }

		/// <summary>Gets the state in which the window opens.</summary>
		public DockingWindowState State { get; }

		/// <summary>Gets or sets the target beside or in which the window opens.</summary>
		public IDockTarget Target { get; set; }
	}
}
