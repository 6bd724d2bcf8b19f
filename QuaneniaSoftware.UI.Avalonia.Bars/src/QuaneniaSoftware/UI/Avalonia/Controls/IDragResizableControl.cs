namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides the members of a control that the user resizes by dragging a grip.
/// </summary>
public interface IDragResizableControl {
	/// <summary>
	/// Resizes the control by the distance that the grip was dragged.
	/// </summary>
	/// <param name="horizontalDelta">The horizontal distance.</param>
	/// <param name="verticalDelta">The vertical distance.</param>
	void ApplyDragResizeDelta(double horizontalDelta, double verticalDelta);
}
