using System.ComponentModel;
using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the button used for to display a flyout gallery in the collapsed <see cref="RibbonGallery"/> state.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryCollapsedButton : BarPopupButton
{
	/// <summary>
	/// Creates and returns the automation peer for the control.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new RibbonGalleryCollapsedButtonAutomationPeer(this);
	}
}
