using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a presenter for a <see cref="BarMenu" /> control that hosts a <see cref="Panel" />.
/// </summary>
public class BarMenuFlyoutPresenter : MenuFlyoutPresenter {

	/// <summary>
	/// Identifies the <see cref="ItemContainerTemplateSelector" /> attached property.
	/// </summary>
	public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<BarMenuFlyoutPresenter>();

	/// <inheritdoc />
	static BarMenuFlyoutPresenter() {
		ItemsControl.ItemsPanelProperty.OverrideDefaultValue(typeof(BarMenuFlyoutPresenter), new FuncTemplate<Panel>(() => new BarMenuPanel()));

		BarControlService.AllowContextMenuProperty.OverrideDefaultValue<BarMenuFlyoutPresenter>(false);
		BarControlService.IsMenuItemHostProperty.OverrideDefaultValue<BarMenuFlyoutPresenter>(true);
	}

}
