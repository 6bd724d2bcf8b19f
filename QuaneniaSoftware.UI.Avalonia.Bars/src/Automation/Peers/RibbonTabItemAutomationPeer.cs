namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

using global::Avalonia.Automation.Peers;

/// <summary>
/// Exposes a <see cref="RibbonTabItem"/> to UI automation: a tab item whose children are the groups of the tab.
/// </summary>
public class RibbonTabItemAutomationPeer : ControlAutomationPeer {
	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabItemAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="RibbonTabItem"/>.</param>
	public RibbonTabItemAutomationPeer(RibbonTabItem owner) : base(owner) {
	}

	/// <inheritdoc/>
	protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.TabItem;

	/// <inheritdoc/>
	protected override string GetAutomationIdCore() => this.ResolveAutomationId(base.GetAutomationIdCore);

	/// <inheritdoc/>
	protected override string GetClassNameCore() => this.Owner.GetType().Name;

	/// <inheritdoc/>
	protected override string? GetNameCore() => this.ResolveName(base.GetNameCore);
}
