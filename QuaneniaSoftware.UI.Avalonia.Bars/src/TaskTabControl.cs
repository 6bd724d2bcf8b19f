using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a tab control whose <see cref="TaskTabItem"/> tabs stand in a column beside the content of the selected task,
/// as on a page of a <see cref="RibbonBackstage"/>; its theme lays the tabs out in a <see cref="Primitives.TaskTabControlPanel"/>.
/// </summary>
public class TaskTabControl : TabControl
{
}
