namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using global::Avalonia.Automation.Peers;

	/// <summary>
	/// Exposes <see cref="Workspace"/> types to UI automation.
	/// </summary>
	public class WorkspaceAutomationPeer : ContentControlAutomationPeer
	{
		/// <summary>Initializes a new instance of the <see cref="WorkspaceAutomationPeer"/> class.</summary>
		public WorkspaceAutomationPeer(Workspace owner)
			: base(owner)
		{
		}

		/// <inheritdoc/>
		protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Group;

		/// <inheritdoc/>
		protected override string GetClassNameCore() => Owner.GetType().Name;

		/// <inheritdoc/>
		protected override string GetLocalizedControlTypeCore() => "workspace";
	}
}
