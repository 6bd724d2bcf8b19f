namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

/// <summary>
/// Exposes a <see cref="UserPromptWindow"/> to UI automation.
/// </summary>
public class UserPromptWindowAutomationPeer : WindowAutomationPeer {

	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptWindowAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The control that is exposed.</param>
	public UserPromptWindowAutomationPeer(Window owner) : base(owner) {
	}

}
