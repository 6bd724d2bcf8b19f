namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Input;

partial class BarMenuItem
{
	/// <summary>
	/// Performs the logic to open the submenu popup.
	/// </summary>
	private bool OpenSubmenuCore(bool focusFirstMenuItem)
	{
		// Ensure a popup can be opened
		if (!CanEffectivelyOpenPopup)
			return false;

		// Ensure the popup gets opened
		IsSubMenuOpen = true;

		// Move focus to first control in submenu popup
		if (IsSubMenuOpen && focusFirstMenuItem)
		{
			var target = Popup?.Child;
			if (target != null)
			{
				var elementToFocus = KeyboardNavigationHandler.GetNext(target, NavigationDirection.Next);
				if (elementToFocus != null)
					elementToFocus.Focus(NavigationMethod.Unspecified);
			}
		}

		// The result reflects only the CanEffectivelyOpenPopup check, not whether the submenu
		// ended up open.
		return true;
	}
}
