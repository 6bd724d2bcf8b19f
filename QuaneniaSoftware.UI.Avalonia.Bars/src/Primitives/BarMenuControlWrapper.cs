/*
 * Wraps controls that are not already menu controls in a MenuItem subclass so they can sit in a
 * menu. WrapContainer makes such a container the Header of a new wrapper, and passes null or
 * menu-control containers back unchanged. WrapItem returns an empty wrapper for a non-menu control
 * item, and null otherwise.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>Internal use.</summary>
[ToolboxItem(false)]
public class BarMenuControlWrapper : MenuItem {

	/// <inheritdoc />
	static BarMenuControlWrapper() {
		// Because wrappers count as menu controls by default, handing a wrapper back to
		// WrapContainer or WrapItem does not wrap it a second time.
		BarControlService.IsMenuControlProperty.OverrideDefaultValue<BarMenuControlWrapper>(true);
		MenuItem.StaysOpenOnClickProperty.OverrideDefaultValue<BarMenuControlWrapper>(true);
	}

	internal static Control? WrapContainer(Control? container) {
		if ((container is not null) && !BarControlService.GetIsMenuControl(container))
			return new BarMenuControlWrapper() { Header = container };

		return container;
	}

	/// <summary>
	/// Unlike WrapContainer, the item is not placed in the new wrapper's Header.
	/// </summary>
	internal static Control? WrapItem(object? item) {
		if (item is Control control && !BarControlService.GetIsMenuControl(control))
			return new BarMenuControlWrapper();

		return null;
	}

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new BarMenuControlWrapperAutomationPeer(this);
	}

	/// <inheritdoc />
	public override string ToString() {
		return $"{this.GetType().FullName}[Header='{this.Header}']";
	}

}
