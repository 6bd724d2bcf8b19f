namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

/// <summary>
/// Exposes an <see cref="Avatar"/> to UI automation.
/// </summary>
public class AvatarAutomationPeer : ButtonAutomationPeer {

	/// <summary>
	/// Initializes a new instance of the <see cref="AvatarAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The control that is exposed.</param>
	public AvatarAutomationPeer(Avatar owner) : base(owner) {
	}

}
