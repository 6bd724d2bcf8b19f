namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using QuaneniaSoftware;

using global::Avalonia;
using global::Avalonia.Controls;

/// <summary>
/// Represents a panel that arranges containers and their contents on a single line, with options for overflowing and scrolling.
/// </summary>
[ToolboxItem(false)]
public class RibbonQuickAccessToolBarOverflowPanel : OverflowingItemsControlOverflowPanel
{
    /// <devdoc>
    /// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarOverflowPanel" /> class.
    /// </devdoc>
    public RibbonQuickAccessToolBarOverflowPanel()
    {
		this.ItemSpacing = 2;
    }
}
