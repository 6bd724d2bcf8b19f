using System.Collections.Generic;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Provides the options of <see cref="MenuFactory.CreateMenuFlyout"/>.
	/// </summary>
	public class MenuFactoryCreateMenuFlyoutOptions
	{
		/// <summary>Gets or sets the items of the menu.</summary>
		public IEnumerable<Control> MenuItems { get; set; }
	}
}
