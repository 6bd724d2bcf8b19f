namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>Exposes <see cref="ToolWindowContainer"/> typed automation information for UI Automation clients.</summary>
	public class ToolWindowContainerAutomationPeer : DockingWindowContainerBaseAutomationPeer
	{
		/// <summary>
		/// Initializes a new <see cref="ToolWindowContainerAutomationPeer"/> instance.
		/// </summary>
		/// <param name="owner">The owning <see cref="ToolWindowContainer"/> instance.</param>
		public ToolWindowContainerAutomationPeer(ToolWindowContainer owner) : base(owner)
		{
		}

		/// <summary>
		/// Gets the string that represents the localized control type for this peer.
		/// </summary>
		protected override string GetLocalizedControlTypeCore()
		{
			return "tool window container";
		}
	}
}
