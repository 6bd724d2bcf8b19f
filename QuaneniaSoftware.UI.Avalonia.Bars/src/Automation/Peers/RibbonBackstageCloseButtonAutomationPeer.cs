namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using System.Collections.Generic;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class RibbonBackstageCloseButtonAutomationPeer : ButtonAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonBackstageCloseButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="Button"/>.</param>
	public RibbonBackstageCloseButtonAutomationPeer(Primitives.RibbonBackstageCloseButton owner) : base(owner)
	{
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets the collection of child elements of the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>A collection of child elements of the <see cref="AutomationPeer"/>.</returns>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		return default;
	}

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
		return "ribbon backstage close button";
	}

	/// <summary>
	/// Gets the text label of the element associated with this automation peer.
	/// </summary>
	/// <returns>The text label.</returns>
	protected override string GetNameCore()
	{
		return "Close";
	}

	#endregion
}
