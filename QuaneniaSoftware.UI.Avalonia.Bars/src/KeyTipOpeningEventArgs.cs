namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Input;
using global::Avalonia.Interactivity;

/// <summary>
/// Provides event data for the <see cref="KeyTipService.KeyTipOpeningEvent"/> event.
/// </summary>
public class KeyTipOpeningEventArgs : RoutedEventArgs {
	private double _horizontalOffset;
	private InputElement? _placementTarget;
	private double _verticalOffset;
	private KeyTipHorizontalAlignment _horizontalAlignment = KeyTipHorizontalAlignment.KeyTipCenterAtTargetCenter;
	private bool _isVisible = true;
	private KeyTipVerticalAlignment _verticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom;

	/// <summary>
	/// Initializes a new instance of the <see cref="KeyTipOpeningEventArgs"/> class.
	/// </summary>
	public KeyTipOpeningEventArgs() {
		this.RoutedEvent = KeyTipService.KeyTipOpeningEvent;
	}

	/// <summary>
	/// Gets or sets the horizontal alignment.
	/// </summary>
	/// <value>The horizontal alignment.</value>
	public KeyTipHorizontalAlignment HorizontalAlignment {
		get => _horizontalAlignment;
		set => _horizontalAlignment = value;
	}

	/// <summary>
	/// Gets or sets the horizontal offset.
	/// </summary>
	/// <value>The horizontal offset.</value>
	public double HorizontalOffset {
		get => _horizontalOffset;
		set => _horizontalOffset = value;
	}

	/// <summary>
	/// Gets or sets a value indicating whether the key tip is visible.
	/// </summary>
	/// <value>
	/// <c>true</c> if the key tip is visible; otherwise, <c>false</c>.
	/// </value>
	public bool IsVisible {
		get => _isVisible;
		set => _isVisible = value;
	}

	/// <summary>
	/// Gets or sets the placement target.
	/// </summary>
	/// <value>The placement target.</value>
	public InputElement? PlacementTarget {
		get => _placementTarget;
		set => _placementTarget = value;
	}

	/// <summary>
	/// Gets or sets the vertical alignment.
	/// </summary>
	/// <value>The vertical alignment.</value>
	public KeyTipVerticalAlignment VerticalAlignment {
		get => _verticalAlignment;
		set => _verticalAlignment = value;
	}

	/// <summary>
	/// Gets or sets the vertical offset.
	/// </summary>
	/// <value>The vertical offset.</value>
	public double VerticalOffset {
		get => _verticalOffset;
		set => _verticalOffset = value;
	}
}
