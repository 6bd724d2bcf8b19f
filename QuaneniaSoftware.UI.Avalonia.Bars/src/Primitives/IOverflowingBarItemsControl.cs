namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Provides the members of a bar items control whose items overflow into an overflow panel.
/// </summary>
public interface IOverflowingBarItemsControl : IOverflowingItemsControl, IOrientedElement {
	/// <summary>
	/// Gets whether some items overflowed.
	/// </summary>
	bool IsOverflowed { get; }

	/// <summary>
	/// Gets the spacing between the items.
	/// </summary>
	double ItemSpacing { get; }
}
