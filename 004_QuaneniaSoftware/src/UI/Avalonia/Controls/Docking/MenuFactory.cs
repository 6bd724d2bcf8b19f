using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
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

	/// <summary>
	/// Provides the options of <see cref="MenuFactory.CreateMenuFlyout"/>.
	/// </summary>
	public class MenuFactoryCreateMenuFlyoutOptions
	{
		/// <summary>Gets or sets the items of the menu.</summary>
		public IEnumerable<Control> MenuItems { get; set; }
	}

	/// <summary>
	/// Provides the options of <see cref="MenuFactory.CreateMenuItem"/>.
	/// </summary>
	public class MenuFactoryCreateMenuItemOptions
	{
		/// <summary>Gets or sets the command.</summary>
		public ICommand Command { get; set; }

		/// <summary>Gets or sets the label; an underscore marks the access key.</summary>
		public string Label { get; set; }

		/// <summary>Gets or sets the name of the item.</summary>
		public string Name { get; set; }
	}
}
