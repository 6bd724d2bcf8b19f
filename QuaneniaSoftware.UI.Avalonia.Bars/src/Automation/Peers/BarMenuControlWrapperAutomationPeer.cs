namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class BarMenuControlWrapperAutomationPeer : MenuItemAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuControlWrapperAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="MenuItem"/>.</param>
	public BarMenuControlWrapperAutomationPeer(Primitives.BarMenuControlWrapper owner) : base(owner)
	{
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets the name of the class for the element for which this peer has been created.
	/// </summary>
	/// <returns>A string that contains the name of the class for the element.</returns>
	protected override string GetClassNameCore()
	{
		return Owner.GetType().Name;
	}

	/// <summary>
	/// Gets <see cref="T:System.String" /> that specifies the localized control type for the control associated with this ControlAutomationPeer.
	/// </summary>
	/// <returns>String that contains the type name.</returns>
	protected override string GetLocalizedControlTypeCore()
	{
		return "bar menu control wrapper";
	}

	/// <summary>
	/// Gets the text label of the element associated with this automation peer.
	/// </summary>
	/// <returns>The text label.</returns>
	protected override string GetNameCore()
	{
		return Owner is Primitives.BarMenuControlWrapper ownerMenuItem
			&& ownerMenuItem.Header is Control headerControl
			&& ControlAutomationPeer.CreatePeerForElement(headerControl) is ControlAutomationPeer headerControlPeer
				? headerControlPeer.GetStringPropertyValue(BarControlService.LabelProperty) ?? base.GetNameCore()
				: base.GetNameCore();
	}

	#endregion
}
