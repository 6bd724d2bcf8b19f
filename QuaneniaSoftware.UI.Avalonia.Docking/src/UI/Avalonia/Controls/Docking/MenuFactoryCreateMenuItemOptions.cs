using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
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
