using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a presenter that scrolls its content when it does not fit.
/// </summary>
public class ScrollableOverflowPresenter : ContentControl {
}
