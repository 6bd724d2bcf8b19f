namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Controls;

	/// <summary>
	/// Exposes the panel that hosts the buttons of an advanced tab control to UI automation.
	/// </summary>
	public class AdvancedTabControlButtonPanelAutomationPeer : ControlAutomationPeer
	{
		/// <summary>Initializes a new instance of the <see cref="AdvancedTabControlButtonPanelAutomationPeer"/> class.</summary>
		public AdvancedTabControlButtonPanelAutomationPeer(Panel owner)
			: base(owner)
		{
		}

		/// <inheritdoc/>
		protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Pane;

		/// <inheritdoc/>
		protected override string GetClassNameCore() => Owner.GetType().Name;

		/// <inheritdoc/>
		protected override string GetLocalizedControlTypeCore() => "tab button panel";
	}
}
