using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides extension methods for <see cref="Window"/>.
/// </summary>
public static class WindowExtensions {

	/// <summary>
	/// Converts a size in device-independent units of the window into screen pixels.
	/// </summary>
	/// <param name="window">The window.</param>
	/// <param name="size">The size.</param>
	/// <returns>The size in screen pixels.</returns>
	public static PixelSize SizeToScreen(this Window window, Size size) => PixelSize.FromSize(size, window.DesktopScaling);

}
