using global::Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Defines an object whose screen bounds other windows snap to.
	/// </summary>
	public interface IMagnetismTarget
	{
		/// <summary>Gets the screen bounds.</summary>
		Rect Bounds { get; }
	}
}
