namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Controls;

partial class BarMenuItem
{
    /// <summary>
    /// Gets a value indicating whether the item is explicitly toggled when clicked.
    /// </summary>
    protected virtual bool CanExplicitlyToggleOnClick => ToggleType == MenuItemToggleType.None;
}
