namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using Primitives = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class RibbonGalleryCollapsedButtonAutomationPeer : BarPopupButtonAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGalleryCollapsedButtonAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="RibbonGalleryCollapsedButton"/>.</param>
	public RibbonGalleryCollapsedButtonAutomationPeer(Primitives.RibbonGalleryCollapsedButton owner) : base(owner)
	{
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets <see cref="T:System.String" /> that specifies the localized control type for the control associated with this ControlAutomationPeer.
	/// </summary>
	/// <returns>String that contains the type name.</returns>
	protected override string GetLocalizedControlTypeCore()
	{
		return "ribbon gallery collapsed button";
	}

	#endregion
}
