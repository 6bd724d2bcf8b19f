namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using QuaneniaSoftware;

using global::Avalonia;
using global::Avalonia.Layout;

/// <summary>
/// Represents a panel that arranges containers in a single line, with options for overflowing and scrolling.
/// </summary>
public class RibbonQuickAccessToolBarPanel : OverflowingItemsControlPanel
{
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarPanel" /> class.
	/// </summary>
	public RibbonQuickAccessToolBarPanel()
	{
	}
}
