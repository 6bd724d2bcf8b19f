using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents the items of one category of a grouped items control.
/// </summary>
public class GroupItem : ItemsControl {
}
