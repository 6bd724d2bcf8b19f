namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls.Primitives;
using BarGalleryBasePrimitive = Primitives.BarGalleryBase;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class BarGalleryBaseAutomationPeer : SelectingItemsControlAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="BarGalleryBaseAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="Control"/>.</param>
	public BarGalleryBaseAutomationPeer(BarGalleryBasePrimitive owner) : base(owner)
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
	/// <returns><see cref="AutomationControlType.MenuItem"/>.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
	{
		return AutomationControlType.MenuItem;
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
	/// Gets the text label of the element that's associated with this automation peer.
	/// </summary>
	/// <returns>The text label.</returns>
	protected override string GetNameCore() => AutomationPeerExtensions.ResolveName(this, base.GetNameCore);

	#endregion
}
