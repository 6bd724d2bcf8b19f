namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia.Controls;

/// <summary>
/// Represents a card that frames its content.
/// </summary>
public class Card : ContentControl {
}
