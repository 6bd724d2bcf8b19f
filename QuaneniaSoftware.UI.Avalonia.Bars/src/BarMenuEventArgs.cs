namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Interactivity;

/// <summary>
/// Provides the data of the event that a root bar control raises when one of its menus is opening; a handler may cancel the opening.
/// </summary>
public class BarMenuEventArgs : CancelRoutedEventArgs {
	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuEventArgs"/> class.
	/// </summary>
	/// <param name="routedEvent">The routed event.</param>
	/// <param name="source">The control whose menu is opening.</param>
	public BarMenuEventArgs(RoutedEvent routedEvent, object? source) : base(routedEvent, source) {
	}
}
