using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides the members of a control, such as a panel, whose extra content (separators, for instance) the control that owns it draws when it is rendered.
/// </summary>
public interface IRenderingControl {
	/// <summary>
	/// Draws the extra content of the control.
	/// </summary>
	/// <param name="context">The drawing context.</param>
	void Render(DrawingContext context);
}
