namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

#region Usings

using System.Collections.Generic;
using System.Linq;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Automation.Provider;
using global::Avalonia.Controls;
using Primitives = QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

#endregion

/// <summary>
/// Exposes a type to UI automation.
/// </summary>
public class RibbonTabHeaderItemsControlAutomationPeer : ItemsControlAutomationPeer,
	IScrollProvider,
	ISelectionProvider
{
	#region Fields

	private readonly IScrollProvider? scrollProvider;

	#endregion

	#region Constructors and Destructor

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabHeaderItemsControlAutomationPeer"/> class.
	/// </summary>
	/// <param name="owner">The owner <see cref="RibbonTabHeaderItemsControl"/>.</param>
	public RibbonTabHeaderItemsControlAutomationPeer(Primitives.RibbonTabHeaderItemsControl owner) : base(owner)
	{
		if (owner.OverflowPresenter is ScrollableOverflowPresenter presenter)
			scrollProvider = CreatePeerForElement(presenter)?.GetProvider<IScrollProvider>();
	}

	#endregion

	#region IScrollProvider Properties

	/// <summary>
	/// Gets a value indicating whether the control can scroll horizontally.
	/// </summary>
	/// <value><c>true</c> if the control can scroll horizontally; otherwise, <c>false</c>.</value>
	bool IScrollProvider.HorizontallyScrollable
	{
		get { return scrollProvider?.HorizontallyScrollable ?? false; }
	}

	/// <summary>
	/// Gets the current horizontal scroll position.
	/// </summary>
	/// <value>The current horizontal scroll position. The value is a percentage.</value>
	double IScrollProvider.HorizontalScrollPercent
	{
		get { return scrollProvider?.HorizontalScrollPercent ?? -1; }
	}

	/// <summary>
	/// Gets the horizontal size of the viewable region of the control as a percentage of the control's total content area.
	/// </summary>
	double IScrollProvider.HorizontalViewSize
	{
		get { return scrollProvider?.HorizontalViewSize ?? 100; }
	}

	/// <summary>
	/// Gets a value indicating whether the control can scroll vertically.
	/// </summary>
	bool IScrollProvider.VerticallyScrollable
	{
		get { return scrollProvider?.VerticallyScrollable ?? false; }
	}

	/// <summary>
	/// Gets the current vertical scroll position.
	/// </summary>
	double IScrollProvider.VerticalScrollPercent
	{
		get { return scrollProvider?.VerticalScrollPercent ?? -1; }
	}

	/// <summary>
	/// Gets the vertical size of the viewable region of the control as a percentage of the control's total content area.
	/// </summary>
	double IScrollProvider.VerticalViewSize
	{
		get { return scrollProvider?.VerticalViewSize ?? 100; }
	}

	#endregion

	#region IScrollProvider Methods

	/// <summary>
	/// Scrolls the visible region of the control.
	/// </summary>
	/// <param name="horizontalAmount">
	/// The horizontal increment to scroll.
	/// Use the <see cref="ScrollAmount.NoAmount"/> value to indicate that scrolling along the horizontal axis is not needed.
	/// </param>
	/// <param name="verticalAmount">
	/// The vertical increment to scroll.
	/// Use the <see cref="ScrollAmount.NoAmount"/> value to indicate that scrolling along the vertical axis is not needed.
	/// </param>
	void IScrollProvider.Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
	{
		scrollProvider?.Scroll(horizontalAmount, verticalAmount);
	}

	/// <summary>
	/// Sets the horizontal and vertical scroll positions as a percentage of the total content area within the control.
	/// </summary>
	/// <param name="horizontalPercent">The horizontal position to set the scroll to as a percentage of the total content area within the control.</param>
	/// <param name="verticalPercent">The vertical position to set the scroll to as a percentage of the total content area within the control.</param>
	void IScrollProvider.SetScrollPercent(double horizontalPercent, double verticalPercent)
	{
		scrollProvider?.SetScrollPercent(horizontalPercent, verticalPercent);
	}

	#endregion

	#region ISelectionProvider

	/// <summary>
	/// Gets a value that indicates whether more than one item in the container can be selected at one time.
	/// </summary>
	bool ISelectionProvider.CanSelectMultiple
	{
		get { return false; }
	}

	/// <summary>
	/// Gets an enumeration of <see cref="AutomationPeer"/> instances representing the selected item.
	/// </summary>
	/// <returns>An enumeration of <see cref="AutomationPeer"/> instances representing the selected item.</returns> 
	IReadOnlyList<AutomationPeer> ISelectionProvider.GetSelection()
	{
		return GetChildren()
			.Where(x => (x is ISelectionItemProvider selectionItemProvider) && selectionItemProvider.IsSelected)
			.ToList();
	}

	/// <summary>
	/// Gets a value that indicates whether at least one item in the container must be selected at all times.
	/// </summary>
	bool ISelectionProvider.IsSelectionRequired
	{
		get { return true; }
	}

	#endregion

	#region Base Overrides

	/// <summary>
	/// Gets the <see cref="AutomationControlType"/> for the element that is associated with this UI automation peer.
	/// </summary>
	/// <returns><see cref="AutomationControlType.Tab"/>.</returns>
	protected override AutomationControlType GetAutomationControlTypeCore()
	{
		return AutomationControlType.Tab;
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
		return "ribbon tabs";
	}

	/// <summary>
	/// Gets the object that supports the specified provider interface.
	/// </summary>
	/// <param name="providerType">The provider to retrieve.</param>
	/// <returns>
	/// A object that implements the provider interface, or null if this
	/// element does not provide that support.
	/// </returns>
	protected override object? GetProviderCore(System.Type providerType)
	{
		if (providerType == typeof(IScrollProvider) && scrollProvider is null)
			return default;
		return base.GetProviderCore(providerType);
	}

	#endregion
}
