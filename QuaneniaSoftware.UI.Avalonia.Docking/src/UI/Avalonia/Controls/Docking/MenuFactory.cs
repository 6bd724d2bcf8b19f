using System.Linq;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Creates the menus and menu items that docking controls show.
	/// </summary>
	public class MenuFactory
	{
		/// <summary>Gets the factory in use.</summary>
		public static MenuFactory Current { get; } = new MenuFactory();

		/// <summary>Creates a menu flyout holding the items of the options.</summary>
		public MenuFlyout CreateMenuFlyout(MenuFactoryCreateMenuFlyoutOptions options)
		{
			var flyout = new MenuFlyout();
			foreach (var item in options?.MenuItems ?? Enumerable.Empty<Control>())
				flyout.Items.Add(item);
			return flyout;
		}

		/// <summary>Creates a menu item from the options.</summary>
		public MenuItem CreateMenuItem(MenuFactoryCreateMenuItemOptions options)
			=> new MenuItem { Name = options?.Name, Header = options?.Label, Command = options?.Command };
	}
}
