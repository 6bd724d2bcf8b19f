namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using System;
using System.Collections.Generic;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Automation.Provider;
using global::Avalonia.Controls;
using System.Linq;
using Primitives = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class RibbonTabHeaderAutomationPeer : ControlAutomationPeer, ISelectionItemProvider
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabHeaderAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="RibbonTabHeader"/>.</param>
	public RibbonTabHeaderAutomationPeer(Primitives.RibbonTabHeader owner) : base(owner)
	{
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets a value indicating whether the IsSelected property is current.
	/// </summary>
	public bool IsSelected
	{
		get { return (Owner is Primitives.RibbonTabHeader ownerItem) && ownerItem.IsSelected; }
	}

	/// <summary>
	/// Gets an automation peer for a parent object that supports the ISelectionProvider pattern and that is parent to this automation peer element.
	/// </summary>
	ISelectionProvider? ISelectionItemProvider.SelectionContainer
	{
		get { return (Owner.Parent is Control parentControl) ? GetOrCreate(parentControl).GetProvider<ISelectionProvider>() : null; }
	}

	/// <summary>
	/// Deselect all selected items in the container and then select the current element.
	/// </summary>
	void ISelectionItemProvider.AddToSelection()
	{
		((ISelectionItemProvider)this).Select();
	}

	/// <summary>
	/// Deselect the current element.
	/// </summary>
	/// <exception cref="InvalidOperationException">The selection container is read-only.</exception>
	void ISelectionItemProvider.RemoveFromSelection()
	{
		if (this.IsSelected)
			throw new InvalidOperationException();
	}

	/// <summary>
	/// Deselect all selected items in the container and then select the current element.
	/// </summary>
	/// <exception cref="ElementNotEnabledException">
	/// In a get call, <see cref="IsEnabled"/> is false.
	/// </exception>
	void ISelectionItemProvider.Select()
	{
		EnsureEnabled();

		if (Owner is Primitives.RibbonTabHeader ownerItem)
			ownerItem.IsSelected = true;
	}

	/// <summary>
	/// Gets the <see cref="AutomationControlType"/> for the element that is associated with this UI automation peer.
	/// </summary>
	/// <returns><see cref="AutomationControlType.TabItem"/>.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
	{
		return AutomationControlType.TabItem;
	}

	/// <summary>
	/// Gets the string that uniquely identifies the peer element that is implemented by the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>
	/// The identifier that is used by the automation technology to identify the specific
	/// element.
	/// </returns>
	protected override string GetAutomationIdCore() => AutomationPeerExtensions.ResolveAutomationId(this, base.GetAutomationIdCore);

	/// <summary>
	/// Gets the collection of child elements of the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>A collection of child elements of the <see cref="AutomationPeer"/>.</returns>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		var result = base.GetChildrenCore()?.ToList();

		if (Owner is Primitives.RibbonTabHeader ownerControl && ownerControl.DataContext is RibbonTabItem ribbonTabItem && ribbonTabItem.IsSelected)
		{
			var ribbonTabItemPeer = ControlAutomationPeer.CreatePeerForElement(ribbonTabItem) as RibbonTabItemAutomationPeer;
			if (ribbonTabItemPeer?.GetChildren().ToList() is List<AutomationPeer> childPeers)
			{
				if (result is null)
					result = childPeers;
				else
					result.AddRange(childPeers);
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
		return "ribbon tab";
	}

	/// <summary>
	/// Gets the text label of the element associated with this automation peer.
	/// </summary>
	/// <returns>The text label.</returns>
	protected override string GetNameCore() => AutomationPeerExtensions.ResolveName(this, base.GetNameCore);

	#endregion
}
