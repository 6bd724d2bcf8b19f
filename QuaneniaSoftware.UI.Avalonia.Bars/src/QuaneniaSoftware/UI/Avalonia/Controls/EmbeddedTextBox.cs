using System;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a text box embedded in another control, which tells its owner when it has processed typed text.
/// </summary>
public class EmbeddedTextBox : TextBox {
	/// <summary>
	/// Identifies the <see cref="PostTextInput"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> PostTextInputEvent =
		RoutedEvent.Register<EmbeddedTextBox, RoutedEventArgs>(nameof(PostTextInput), RoutingStrategies.Direct);

	/// <summary>
	/// Occurs after the text box has processed typed text.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? PostTextInput {
		add => this.AddHandler(PostTextInputEvent, value);
		remove => this.RemoveHandler(PostTextInputEvent, value);
	}

	/// <inheritdoc/>
	protected override Type StyleKeyOverride => typeof(TextBox);

	/// <inheritdoc/>
	protected override void OnTextInput(TextInputEventArgs e) {
		base.OnTextInput(e);
		this.RaiseEvent(new RoutedEventArgs(PostTextInputEvent, this));
	}
}
