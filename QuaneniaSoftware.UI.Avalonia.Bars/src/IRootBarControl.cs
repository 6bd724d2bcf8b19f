namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Provides the members of a root bar control (a ribbon, a toolbar or a main menu), which its descendant bar items consult.
/// </summary>
public interface IRootBarControl {
	/// <summary>
	/// Notifies the root bar control that the submenu of a menu item is opening.
	/// </summary>
	/// <param name="menuItem">The menu item whose submenu is opening.</param>
	/// <returns><see langword="true"/> if the submenu may open; otherwise, <see langword="false"/>.</returns>
	bool NotifyMenuOpening(BarMenuItem menuItem);

	/// <summary>
	/// Notifies the root bar control that the popup of a popup button is opening.
	/// </summary>
	/// <param name="popupButton">The popup button whose popup is opening.</param>
	/// <returns><see langword="true"/> if the popup may open; otherwise, <see langword="false"/>.</returns>
	bool NotifyMenuOpening(BarPopupButtonBase popupButton);

	/// <summary>
	/// Opens the context menu for the specified element.
	/// </summary>
	/// <param name="sourceObj">The element for which the context menu is requested.</param>
	/// <returns><see langword="true"/> if a context menu was opened; otherwise, <see langword="false"/>.</returns>
	bool OpenContextMenuForElement(Control sourceObj);
}
