using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Input;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a bar split button that invokes a menu when the popup toggle is pressed.
/// </summary>
public class BarSplitButton : BarPopupButton {
	// Properties
	/// <summary>
	/// Identifies the <see cref="PopupIndicatorMargin"/> property.
	/// </summary>
	public static readonly StyledProperty<Thickness> PopupIndicatorMarginProperty =
		AvaloniaProperty.Register<BarSplitButton, Thickness>(nameof(PopupIndicatorMargin));

	// Events
	/// <summary>
	/// Identifies the <see cref="Click"/> event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> ClickEvent =
		RoutedEvent.Register<BarSplitButton, RoutedEventArgs>(nameof(Click), RoutingStrategies.Bubble);

	/// <summary>
	/// Initializes static members of the <see cref="BarSplitButton"/> class.
	/// </summary>
	static BarSplitButton() {
		//
		// IMPORTANT: To prevent a focused popup BarComboBox or BarSplitButton from immediately reopening after closing when the
		// toggle button raises its mouse press event, we need to block normal focus behavior for the button
		// NOTE: The reason this works for BarComboBox is that it is non-editable therefore the text box not visible; thus, we
		// never try to focus that element and we can safely set the Handled property to true
		//
		BarSplitButton.PointerPressedEvent.AddClassHandler<BarSplitButton>(OnPreviewGotFocus, RoutingStrategies.Tunnel);
	}

	/// <summary>
	/// When the event is raised, this method intercepts the call to allow us to determine where the mouse was clicked.
	/// </summary>
	/// <param name="sender">The object sending the event.</param>
	/// <param name="e">The <see cref="RoutedEventArgs"/> for this call.</param>
	private static void OnPreviewGotFocus(object sender, PointerPressedEventArgs e) {
		if (BarsFocusManager.CanBlockFocusOnClick<BarSplitButton>(sender, e, out var proxy)) {
			if (proxy.PopupToggle is not Visual popupToggle || !e.IsPointerOver(popupToggle)) {
				e.Handled = true;
				proxy.OnPointerPressed(e);
			}
		}
	}

	/// <summary>
	/// Gets or sets the margin of the indicator that shows that the button opens a popup.
	/// </summary>
	public Thickness PopupIndicatorMargin {
		get => this.GetValue(PopupIndicatorMarginProperty);
		set => this.SetValue(PopupIndicatorMarginProperty, value);
	}

	/// <summary>
	/// Occurs when the button part of the split button is clicked.
	/// </summary>
	public event System.EventHandler<RoutedEventArgs>? Click {
		add => this.AddHandler(ClickEvent, value);
		remove => this.RemoveHandler(ClickEvent, value);
	}
}
