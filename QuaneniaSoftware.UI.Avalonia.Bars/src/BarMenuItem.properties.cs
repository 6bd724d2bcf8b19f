namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Controls;
using global::Avalonia.LogicalTree;

partial class BarMenuItem
{
    private bool isInvokedByKeyTip;

    /// <summary>
    /// Gets a value indicating whether the item is explicitly toggled when clicked: a menu checks the items of its toggle type itself when they
    /// are clicked; an item outside of a menu (such as in the popup of a bar popup button), or invoked by its key tip, toggles itself (a radio
    /// item only on).
    /// </summary>
    protected virtual bool CanExplicitlyToggleOnClick => (ToggleType == MenuItemToggleType.None)
        || ((this.isInvokedByKeyTip || (this.FindLogicalAncestorOfType<MenuBase>() is null)) && !((ToggleType == MenuItemToggleType.Radio) && IsChecked));
}
