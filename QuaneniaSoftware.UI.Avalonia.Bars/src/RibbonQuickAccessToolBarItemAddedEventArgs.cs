namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Controls;
using global::Avalonia.Interactivity;

/// <summary>
/// Provides the data of the event that a ribbon raises when an item was added to its quick access toolbar.
/// </summary>
public class RibbonQuickAccessToolBarItemAddedEventArgs : RoutedEventArgs {
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarItemAddedEventArgs"/> class.
	/// </summary>
	/// <param name="routedEvent">The routed event.</param>
	/// <param name="source">The control from which the item is made.</param>
	/// <param name="item">The item that is added.</param>
	public RibbonQuickAccessToolBarItemAddedEventArgs(RoutedEvent routedEvent, Control source, Control item) : base(routedEvent, source) {
		this.Item = item;
	}

	/// <summary>
	/// Gets the control that was added to the quick access toolbar.
	/// </summary>
	public Control Item { get; }
}
