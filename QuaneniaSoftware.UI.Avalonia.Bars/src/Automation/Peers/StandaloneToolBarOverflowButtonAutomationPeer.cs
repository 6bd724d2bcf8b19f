namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

using Primitives = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Exposes a <see cref="Primitives.StandaloneToolBarOverflowButton"/> to UI automation.
/// </summary>
public class StandaloneToolBarOverflowButtonAutomationPeer : BarButtonAutomationPeer {
	/// <summary>
	/// Initializes a new instance of the <see cref="StandaloneToolBarOverflowButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner overflow button.</param>
	public StandaloneToolBarOverflowButtonAutomationPeer(Primitives.StandaloneToolBarOverflowButton owner) : base(owner) {
	}

	/// <inheritdoc/>
	protected override string GetLocalizedControlTypeCore() => "toolbar overflow button";
}
