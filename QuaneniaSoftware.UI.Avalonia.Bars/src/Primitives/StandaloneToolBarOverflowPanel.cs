using System.ComponentModel;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// Represents a panel intended for the <see cref="StandaloneToolBar"/> class when an <see cref="IOverflowingItemsControl"/> is in an overflowing state.
	/// </summary>
	[ToolboxItem(false)]
	public class StandaloneToolBarOverflowPanel : OverflowingItemsControlOverflowPanel {
	}
}
