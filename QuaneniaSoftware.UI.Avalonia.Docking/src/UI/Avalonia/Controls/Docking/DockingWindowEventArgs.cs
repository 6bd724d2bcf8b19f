namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

using global::Avalonia.Interactivity;

/// <summary>
/// Provides event arguments related to a single <see cref="DockingWindow"/>.
/// </summary>
public class DockingWindowEventArgs : CancelRoutedEventArgs
{
    private readonly DockingWindow window;

    /// <summary>
    /// Gets the <see cref="DockingWindow"/> the event is associated with.
    /// </summary>
    /// <value>The associated <see cref="DockingWindow"/> the event is associated with.</value>
    public DockingWindow Window
    {
        // With only an init accessor, the window can be set just once, in an object initializer,
        // and stays null if none is given.
        get => this.window;
        init => this.window = value;
    }
}
