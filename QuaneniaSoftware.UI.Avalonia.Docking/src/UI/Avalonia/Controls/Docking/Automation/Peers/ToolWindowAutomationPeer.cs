namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>Exposes <see cref="ToolWindow"/> typed automation information for UI Automation clients.</summary>
	public class ToolWindowAutomationPeer : DockingWindowAutomationPeerBase
	{
		/// <summary>
		/// Initializes a new <see cref="ToolWindowAutomationPeer"/> instance.
		/// </summary>
		/// <param name="owner">The owning <see cref="ToolWindow"/> instance.</param>
		public ToolWindowAutomationPeer(ToolWindow owner) : base(owner)
		{
		}

		/// <summary>
		/// Gets the string that represents the localized control type for this peer.
		/// </summary>
		protected override string GetLocalizedControlTypeCore()
		{
			return "tool window";
		}
	}
}
