using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents the host of the content of a popup that the user may resize: the resizing is applied to its <see cref="DragResizableControl"/>.
/// </summary>
public class ResizablePopupContentHost : ContentControl {
	/// <summary>
	/// Identifies the <see cref="RequestedMinWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> RequestedMinWidthProperty =
		AvaloniaProperty.Register<ResizablePopupContentHost, double>(nameof(RequestedMinWidth));

	/// <summary>
	/// Gets or sets the control that the resizing is applied to.
	/// </summary>
	public IDragResizableControl? DragResizableControl { get; set; }

	/// <summary>
	/// Gets or sets the minimum width that the content should take, such as the width of the control that opened the popup.
	/// </summary>
	public double RequestedMinWidth {
		get => this.GetValue(RequestedMinWidthProperty);
		set => this.SetValue(RequestedMinWidthProperty, value);
	}
}
