using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents the host of the content of a popup: the content takes at least the <see cref="RequestedMinWidth"/>, which the galleries within
/// read to fill it; <see cref="DragResizableControl"/> is the gallery that a resizing of the popup applies to.
/// </summary>
public class ResizablePopupContentHost : ContentControl {
	/// <summary>
	/// Identifies the <see cref="RequestedMinWidth"/> property.
	/// </summary>
	public static readonly StyledProperty<double> RequestedMinWidthProperty =
		AvaloniaProperty.Register<ResizablePopupContentHost, double>(nameof(RequestedMinWidth));

	static ResizablePopupContentHost() {
		AffectsMeasure<ResizablePopupContentHost>(RequestedMinWidthProperty);
	}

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

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {
		var size = base.MeasureOverride(availableSize);
		return size.WithWidth(System.Math.Min(availableSize.Width, System.Math.Max(size.Width, this.RequestedMinWidth)));
	}
}
