namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using System.Collections.Generic;
using System.Linq;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class RibbonQuickAccessToolBarAutomationPeer : ItemsControlAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonQuickAccessToolBarAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The <see cref="T:Avalonia.Controls.Control" /> that is associated with this peer.</param>
	public RibbonQuickAccessToolBarAutomationPeer(RibbonQuickAccessToolBar owner) : base(owner)
	{
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets the <see cref="AutomationControlType"/> for the element that is associated with this UI automation peer.
	/// </summary>
	/// <returns><see cref="AutomationControlType.ToolBar"/>.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
	{
		return AutomationControlType.ToolBar;
	}

	/// <summary>
	/// Gets the collection of child elements of the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>A collection of child elements of the <see cref="AutomationPeer"/>.</returns>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		var result = base.GetChildrenCore()?.ToList();
		if (result is not null)
		{
			if (Owner is RibbonQuickAccessToolBar ownerControl)
			{
				for (var i = result.Count - 1; i >= 0; i--)
				{
					var childPeer = result[i];

					if (childPeer is RibbonQuickAccessToolBarCustomizeButtonAutomationPeer)
					{
						if (ownerControl.InlineCustomizeButton?.IsEnabled == false || !ownerControl.IsCustomizeButtonVisible)
							result.Remove(childPeer);
					}

					if (childPeer is RibbonQuickAccessToolBarOverflowButtonAutomationPeer)
					{
						if (ownerControl.InlineOverflowButton?.IsEnabled == false)
							result.Remove(childPeer);
					}
				}
			}
		}

		return result;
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
		return "ribbon quick-access toolbar";
	}

	#endregion
}
