using Avalonia;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {

	/// <summary>
	/// Represents the application's main menu.
	/// </summary>
	public class BarMainMenu : Menu {

		/// <summary>
		/// Identifies the ItemContainerTemplateSelector dependency property.
		/// </summary>
		public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarMainMenu>();

		/// <summary>
		/// Static constructor.
		/// </summary>
		static BarMainMenu() {
			BarControlService.AllowContextMenuProperty.OverrideDefaultValue<BarMainMenu>(false);
			BarControlService.IsMenuItemHostProperty.OverrideDefaultValue<BarMainMenu>(true);
			KeyTipService.IsRootKeyTipScopeProperty.OverrideDefaultValue<BarMainMenu>(true);
		}
	}
}
