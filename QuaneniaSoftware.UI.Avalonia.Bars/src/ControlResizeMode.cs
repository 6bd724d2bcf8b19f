namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how a control may be resized by the user.
/// </summary>
public enum ControlResizeMode {
	/// <summary>The control cannot be resized.</summary>
	None
}
