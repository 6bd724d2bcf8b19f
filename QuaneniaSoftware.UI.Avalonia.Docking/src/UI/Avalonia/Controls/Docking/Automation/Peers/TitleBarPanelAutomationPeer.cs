using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Avalonia.Automation.Peers;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	/// <summary>Exposes <see cref="TitleBarPanel"/> typed automation information for UI Automation clients.</summary>
	public class TitleBarPanelAutomationPeer : ControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new <see cref="TitleBarPanelAutomationPeer"/> instance.
		/// </summary>
		/// <param name="owner">The owning <see cref="TitleBarPanel"/> instance.</param>
        public TitleBarPanelAutomationPeer(TitleBarPanel owner) : base(owner)
        {
        }

		/// <summary>
		/// Gets an <see cref="AutomationControlType"/> for this peer.
		/// </summary>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Pane;
		}

		/// <summary>
		/// Gets the string that represents the class name of the control associated with this peer.
		/// </summary>
		protected override string GetClassNameCore()
		{
			return Owner.GetType().Name;
		}

		/// <summary>
		/// Gets the string that represents the localized control type for this peer.
		/// </summary>
		protected override string GetLocalizedControlTypeCore()
		{
			return "title bar panel";
		}
	}
}
