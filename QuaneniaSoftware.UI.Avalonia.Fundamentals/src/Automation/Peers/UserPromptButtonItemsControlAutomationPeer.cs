namespace QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

/// <summary>
/// Exposes the buttons of a <see cref="UserPromptControl"/> to UI automation.
/// </summary>
public class UserPromptButtonItemsControlAutomationPeer : ItemsControlAutomationPeer {

	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptButtonItemsControlAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The control that is exposed.</param>
	public UserPromptButtonItemsControlAutomationPeer(ItemsControl owner) : base(owner) {
	}

}
