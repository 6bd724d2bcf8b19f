namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using global::Avalonia.Automation.Peers;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Exposes <see cref="AutoHideTabGroup"/> types to UI automation.
	/// </summary>
	public class AutoHideTabGroupAutomationPeer : ItemsControlAutomationPeer
	{
		/// <summary>Initializes a new instance of the <see cref="AutoHideTabGroupAutomationPeer"/> class.</summary>
		public AutoHideTabGroupAutomationPeer(AutoHideTabGroup owner)
			: base(owner)
		{
		}

		/// <inheritdoc/>
		protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Tab;

		/// <inheritdoc/>
		protected override string GetClassNameCore() => Owner.GetType().Name;

		/// <inheritdoc/>
		protected override string GetLocalizedControlTypeCore() => "auto-hide tab group";
	}
}
