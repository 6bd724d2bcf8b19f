using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents an items control whose items panel moves the items that do not fit into an overflow panel.
/// </summary>
public interface IOverflowingItemsControl {

	/// <summary>
	/// Gets whether items may overflow.
	/// </summary>
	bool CanOverflow { get; }

	/// <summary>
	/// Gets the panel that holds the overflowed items, or <see langword="null"/> if there is none.
	/// </summary>
	Panel? OverflowPanel { get; }

}
