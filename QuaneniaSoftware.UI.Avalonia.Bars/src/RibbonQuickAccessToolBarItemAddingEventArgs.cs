namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Controls;
using global::Avalonia.Interactivity;

/// <summary>
/// Provides the data of the event that a ribbon raises when an item is being added to its quick access toolbar.
/// </summary>
public class RibbonQuickAccessToolBarItemAddingEventArgs : CancelRoutedEventArgs {
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarItemAddingEventArgs"/> class.
	/// </summary>
	/// <param name="routedEvent">The routed event.</param>
	/// <param name="source">The control from which the item is made.</param>
	/// <param name="item">The item that is added.</param>
	public RibbonQuickAccessToolBarItemAddingEventArgs(RoutedEvent routedEvent, Control source, Control item) : base(routedEvent, source) {
		this.Item = item;
	}

	/// <summary>
	/// Gets or sets the control that is added to the quick access toolbar: a copy of the source control, which a handler may replace.
	/// </summary>
	public Control Item { get; set; }
}
