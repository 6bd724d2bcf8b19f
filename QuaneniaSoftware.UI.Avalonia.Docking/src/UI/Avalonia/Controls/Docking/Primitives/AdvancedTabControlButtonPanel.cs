using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives
{
	/// <summary>Represents the panel that hosts the buttons in an advanced tab control.</summary>
	[global::System.ComponentModel.ToolboxItem(false)]
	public class AdvancedTabControlButtonPanel : StackPanel
	{
		/// <inheritdoc />
		protected override global::Avalonia.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
			=> new AdvancedTabControlButtonPanelAutomationPeer(this);
	}
}
