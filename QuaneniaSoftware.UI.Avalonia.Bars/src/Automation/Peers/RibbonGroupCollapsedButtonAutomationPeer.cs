namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using System.Collections.Generic;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.VisualTree;
using Primitives = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class RibbonGroupCollapsedButtonAutomationPeer : BarButtonAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroupCollapsedButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="RibbonGroupCollapsedButton"/>.</param>
	public RibbonGroupCollapsedButtonAutomationPeer(Primitives.RibbonGroupCollapsedButton owner) : base(owner)
	{
	}

	#endregion

	#region Private Methods

	/// <summary>
	/// Returns all UI automation peers nested under an element.
	/// </summary>
	/// <param name="baseObject">The root element.</param>
	/// <returns>
	/// The <see cref="AutomationPeer"/> instances.
	/// </returns>
	private static System.Collections.Generic.IEnumerable<AutomationPeer> GetAutomationPeers(AvaloniaObject baseObject)
	{
		if (baseObject is Visual rootVisual)
		{
			Stack<Visual> stack = new Stack<Visual>();
			stack.Push(rootVisual);

			while (stack.Any())
			{
				Visual visual = stack.Pop();

				if (visual is Control visualControl
					&& ControlAutomationPeer.CreatePeerForElement(visualControl) is AutomationPeer visualPeer
				)
				{
					yield return visualPeer;
				}
				else
				{
					foreach (Visual child in visual.GetVisualChildren())
					{
						if (child is not null)
							stack.Push(child);
					}
				}
			}
		}
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets the collection of child elements of the <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>A collection of child elements of the <see cref="AutomationPeer"/>.</returns>
	protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
	{
		if (Owner is Primitives.RibbonGroupCollapsedButton ownerButton)
		{
			if (ownerButton.IsPopupOpen && ownerButton.Flyout is not null)
				return RibbonGroupCollapsedButtonAutomationPeer.GetAutomationPeers(ownerButton.Flyout).ToList();
		}

		return default;
	}

	/// <summary>
	/// Gets <see cref="T:System.String" /> that specifies the localized control type for the control associated with this ControlAutomationPeer.
	/// </summary>
	/// <returns>String that contains the type name.</returns>
	protected override string GetLocalizedControlTypeCore()
	{
		return "ribbon group collapsed button";
	}

	#endregion

	#region Internal Methods

	/// <summary>
	/// Raises an automation notification event when the children cache has been changed.
	/// </summary>
	internal void ResetChildrenCache()
	{
		RaiseChildrenChangedEvent();
	}

	#endregion
}
