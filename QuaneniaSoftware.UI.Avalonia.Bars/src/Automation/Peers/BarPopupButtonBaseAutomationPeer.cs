namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using global::Avalonia.Automation;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Automation.Provider;
using global::Avalonia.Controls;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class BarPopupButtonBaseAutomationPeer : ControlAutomationPeer, IExpandCollapseProvider
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="BarPopupButtonBaseAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="ItemsControl"/>.</param>
	public BarPopupButtonBaseAutomationPeer(Primitives.BarPopupButtonBase owner) : base(owner)
	{
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets the string that uniquely identifies the peer element that is implemented by the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>
	/// The identifier that is used by the automation technology to identify the specific
	/// element.
	/// </returns>
	protected override string GetAutomationIdCore() => AutomationPeerExtensions.ResolveAutomationId(this, base.GetAutomationIdCore);

	/// <summary>
	/// Gets the <see cref="AutomationControlType"/> for the element that is associated with this UI automation peer.
	/// </summary>
	/// <returns><see cref="AutomationControlType.Button"/>.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
	{
		return AutomationControlType.Button;
	}

	/// <summary>
	/// Gets the collection of child elements of the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>A collection of child elements of the <see cref="AutomationPeer"/>.</returns>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		if (Owner is Primitives.BarPopupButtonBase owner && owner.IsOpen && owner.Items.Count > 0)
		{
			var childList = new List<AutomationPeer>(owner.Items.Count);
			for (var i = 0; i < owner.Items.Count; i++)
			{
				if ((owner.ContainerFromIndex(i) as Control) is Control child)
				{
					if (CreatePeerForElement(child) is AutomationPeer childPeer)
						childList.Add(childPeer);
				}
			}
			return childList;
		}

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
	/// Gets the text label of the element associated with this automation peer.
	/// </summary>
	/// <returns>The text label.</returns>
	protected override string GetNameCore() => AutomationPeerExtensions.ResolveName(this, base.GetNameCore);

	#endregion

	#region IExpandCollapseProvider Members

	/// <summary>
	/// Hides all items nested under this element and updates the screen.
	/// </summary>
	/// <exception cref="ElementNotEnabledException">
	/// The element is not enabled.
	/// </exception>
	void IExpandCollapseProvider.Collapse()
	{
		EnsureEnabled();

		if (Owner is Primitives.BarPopupButtonBase ownerItem)
			ownerItem.Close();
	}

	/// <summary>
	/// Displays all child nodes, controls, or content of the element.
	/// </summary>
	/// <exception cref="ElementNotEnabledException">
	/// The element is not enabled.
	/// </exception>
	void IExpandCollapseProvider.Expand()
	{
		EnsureEnabled();

		if (Owner is Primitives.BarPopupButtonBase ownerItem)
			ownerItem.Open();
	}

	/// <summary>
	/// Gets an <see cref="ExpandCollapseState"/> enumeration value that specifies the visibility of child elements.
	/// </summary>
	/// <value>An ExpandCollapseState enumeration value that indicates the visibility of child elements.</value>
	ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState
	{
		get
		{
			if (Owner is Primitives.BarPopupButtonBase ownerItem)
			{
				return ownerItem.IsOpen
					? ExpandCollapseState.Expanded
					: ExpandCollapseState.Collapsed;
			}

			return ExpandCollapseState.Collapsed;
		}
	}

	/// <summary>
	/// Gets whether expanding shows a menu, which the popup of a popup button is.
	/// </summary>
	bool IExpandCollapseProvider.ShowsMenu => true;

	#endregion

	#region Internal Methods

	/// <summary>
	/// Raises an automation notification event when the <see cref="ExpandCollapseState"/> has changed for a control.
	/// </summary>
	/// <param name="isOpen">Whether the popup is open.</param>
	internal void RaiseExpandCollapseStatePropertyChangedAutomationEvent(bool isOpen)
	{
		RaisePropertyChangedEvent(
			ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty,
			isOpen ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded,
			isOpen ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed);
	}

	/// <summary>
	/// Raises an automation notification event when the children cache has been changed.
	/// </summary>
	internal void ResetChildrenCache()
	{
		RaiseChildrenChangedEvent();
	}

	#endregion
}
