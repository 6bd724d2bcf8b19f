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
[PseudoClasses(":pressed")]
public class BarSplitButton : BarPopupButton {
	// Fields
	private bool isButtonPressed;

	// Properties
	/// <summary>
	/// Identifies the <see cref="Command"/> property.
	/// </summary>
	public static readonly StyledProperty<System.Windows.Input.ICommand?> CommandProperty =
		AvaloniaProperty.Register<BarSplitButton, System.Windows.Input.ICommand?>(nameof(Command));

	/// <summary>
	/// Identifies the <see cref="CommandParameter"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> CommandParameterProperty =
		AvaloniaProperty.Register<BarSplitButton, object?>(nameof(CommandParameter));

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

	/// <summary>
	/// Gets or sets the command that the button part runs.
	/// </summary>
	public System.Windows.Input.ICommand? Command {
		get => this.GetValue(CommandProperty);
		set => this.SetValue(CommandProperty, value);
	}

	/// <summary>
	/// Gets or sets the parameter of the <see cref="Command"/>.
	/// </summary>
	public object? CommandParameter {
		get => this.GetValue(CommandParameterProperty);
		set => this.SetValue(CommandParameterProperty, value);
	}

	/// <summary>
	/// Raises the <see cref="Click"/> event and runs the <see cref="Command"/>, as the button part was clicked.
	/// </summary>
	private void ClickButtonPart() {
		this.RaiseEvent(new RoutedEventArgs(ClickEvent, this));
		CommandHelper.Invoke(this.Command, this.CommandParameter, CommandOperation.Execute);
	}

	/// <summary>
	/// Returns whether the pointer is over the button part, which is all of the control but the popup toggle.
	/// </summary>
	private bool IsOverButtonPart(PointerEventArgs e) => e.IsPointerOver(this) && (this.PopupToggle is not Visual popupToggle || !e.IsPointerOver(popupToggle));

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e) {
		// Enter and Space run the button part; Alt+Down opens the popup
		if (!e.Handled && !this.IsOpen && (e.Key is Key.Enter or Key.Space) && (e.KeyModifiers == KeyModifiers.None)) {
			this.ClickButtonPart();
			e.Handled = true;
		}
		base.OnKeyDown(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && this.IsOverButtonPart(e)) {
			// The button part is pressed, also when the tunneling handler has already marked the event handled to keep the focus where it is
			this.isButtonPressed = true;
			this.PseudoClasses.SetWorkaround(":pressed", true);
			e.Pointer.Capture(this);
			e.Handled = true;
			return;
		}
		base.OnPointerPressed(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerReleased(PointerReleasedEventArgs e) {
		base.OnPointerReleased(e);
		if (!this.isButtonPressed)
			return;
		this.isButtonPressed = false;
		this.PseudoClasses.SetWorkaround(":pressed", false);
		e.Pointer.Capture(null);
		if ((e.InitialPressMouseButton == MouseButton.Left) && this.IsOverButtonPart(e)) {
			this.ClickButtonPart();
			e.Handled = true;
		}
	}
}
