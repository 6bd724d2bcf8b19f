namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using global::Avalonia.Automation.Peers;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class BarMenuGalleryAutomationPeer : BarGalleryBaseAutomationPeer
{
	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuGalleryAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="BarMenuGallery"/>.</param>
	public BarMenuGalleryAutomationPeer(BarMenuGallery owner) : base(owner)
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
		return "bar menu gallery";
	}

	#endregion
}
