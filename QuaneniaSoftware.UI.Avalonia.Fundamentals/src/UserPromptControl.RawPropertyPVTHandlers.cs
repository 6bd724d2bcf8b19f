namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using Media;
using global::Avalonia.Input;

public partial class UserPromptControl {

	/// <summary>
	/// Called when the standard buttons are changed
	/// </summary>
	/// <param name="control">The <see cref="Control"/> on which the property is defined.</param>
	/// <param name="e">The <see cref="AvaloniaPropertyChangedEventArgs"/> containing the event data.</param>
	private static void OnStandardButtonsPropertyChanged(AvaloniaObject control, AvaloniaPropertyChangedEventArgs e) {
		control.CoerceValue(ButtonItemsProperty);
		// CloseResult is coerced after ButtonItems because it reads the regenerated buttons.
		control.CoerceValue(CloseResultProperty);
	}
	
	private void UserPromptControl_GotFocus(object? sender, GotFocusEventArgs e) {
		if (this.didFocus)
			return;
		this.didFocus = true;
		// This runs once: the flag and the unsubscription both stop later focus events from moving
		// focus again. If a focusable element received focus, it keeps it.
		this.GotFocus -= this.UserPromptControl_GotFocus;
		
		// Handle when interactive controls get focus, but don't handle the focus of this control
		if (e.Source is IInputElement i && i.Focusable)
			return;

		// If there's a default button, focus it
		this.DetectAndFocusDefaultButton();
	}
}
