using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides helper methods for working with menus.
/// </summary>
internal static class MenuHelper
{
    /// <summary>
    /// Creates a read-only <see cref="BarMenuItem"/> wrapper instance for the item.
    /// </summary>
    public static BarMenuItem CreateBarMenuItem(string? key, string label, ICommand? command = null, object? commandParameter = null, bool? isChecked = null)
    {
        var item = new BarMenuItem(label);
        if (!string.IsNullOrEmpty(key))
            item.Key = key;
        if (commandParameter is not null)
            item.CommandParameter = commandParameter;
        if (command is not null)
            item.Command = command;
        if (isChecked.HasValue)
            item.IsChecked = isChecked.Value;
        BarControlService.SetAllowContextMenu(item, false);
        return item;
    }

    /// <summary>
    /// Creates a read-only <see cref="BarMenuItem"/> wrapper instance for the item, keyed like the source control.
    /// </summary>
    public static BarMenuItem CreateBarMenuItem(global::Avalonia.Controls.Control? sourceControl, string label, ICommand? command = null, object? commandParameter = null, bool? isChecked = null)
        => CreateBarMenuItem(sourceControl is null ? null : BarControlService.GetKey(sourceControl), label, command, commandParameter, isChecked);
}
