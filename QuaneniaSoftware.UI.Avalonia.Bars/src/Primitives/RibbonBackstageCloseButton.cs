using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using System.ComponentModel;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the close button for the <see cref="RibbonBackstage"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonBackstageCloseButton : Button {
	/// <summary>
	/// Creates and returns a new <see cref="AutomationPeer"/> for the current element.
	/// </summary>
	/// <returns>
	/// The new <see cref="AutomationPeer"/> for the element.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonBackstageCloseButtonAutomationPeer(this);
	}
}
