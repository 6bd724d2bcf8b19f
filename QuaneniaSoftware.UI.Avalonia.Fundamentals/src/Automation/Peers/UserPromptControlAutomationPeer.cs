namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

/// <summary>
/// Exposes a <see cref="UserPromptControl"/> to UI automation.
/// </summary>
public class UserPromptControlAutomationPeer : ControlAutomationPeer {

	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptControlAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The control that is exposed.</param>
	public UserPromptControlAutomationPeer(Control owner) : base(owner) {
	}

}
