namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using QuaneniaSoftware;
using QuaneniaSoftware.Extensions;

using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Input;

/// <summary>
/// Represents a button that shows an overflow flyout for a <see cref="Ribbon" /> quick access toolbar.
/// </summary>
public class RibbonQuickAccessToolBarOverflowButton : BarButton
{
	private Control? overflowPopupControl;
	
    /// <devdoc>
    /// Initializes static members of the <see cref="RibbonQuickAccessToolBarOverflowButton" /> class.
    /// </devdoc>
    static RibbonQuickAccessToolBarOverflowButton()
    {
        BarControlService.IsInRibbonQuickAccessToolBarProperty.OverrideDefaultValue<RibbonQuickAccessToolBarOverflowButton>(true);
        
        ScreenTipService.ConfigureScreenTipProperties<RibbonQuickAccessToolBarOverflowButton>();
    }

    /// <summary>
    /// Returns object representing the control for the purposes of automation.
    /// </summary>
    /// <returns>An automation peer for the control instance.</returns>
    protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers.RibbonQuickAccessToolBarOverflowButtonAutomationPeer(this);
	}
	
	/// <summary>
	/// Called when the flyout is closed.
	/// </summary>
	protected override void OnFlyoutClosed()
	{
		base.OnFlyoutClosed();
		
		if (overflowPopupControl != null)
		{
			KeyTipService.Current.UpdateAttachedInputEvents(overflowPopupControl, false);
			overflowPopupControl = null;
		}
	}

	/// <summary>
	/// Called when the flyout is opened.
	/// </summary>
	protected override void OnFlyoutOpened()
	{
		base.OnFlyoutOpened();
		
		if (this.Flyout is global::Avalonia.Controls.Flyout flyout && flyout.Content is Control content)
		{
			overflowPopupControl = content;
			KeyTipService.Current.UpdateAttachedInputEvents(overflowPopupControl, true);
		}
	}
	
	
    /// <devdoc>
    /// Invoked when an unhandled <see cref="InputElement.KeyDownEvent" /> attached routed event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
    /// </devdoc>
    protected override void OnKeyDown(global::Avalonia.Input.KeyEventArgs e)
	{
		switch (e.Key)
		{
			case global::Avalonia.Input.Key.Up:
				if (e.KeyModifiers.HasFlag(global::Avalonia.Input.KeyModifiers.Alt))
				{
					this.CloseFlyout();
					e.Handled = true;
				}
				break;
			case global::Avalonia.Input.Key.Down:
				if (e.KeyModifiers.HasFlag(global::Avalonia.Input.KeyModifiers.Alt))
				{
					this.OpenFlyout();
					e.Handled = true;
				}
				break;
		}
		
	    base.OnKeyDown(e);
	}

	/// <summary>
	/// Called after <see cref="KeyTipService.KeyTipInvokedEvent" /> occurs.
	/// </summary>
	protected override void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source == this)
		{
			// Put the focus in the button before revealing the flyout
			this.GetFirstFocusableVisualDescendant()?.Focus();

			this.OpenFlyout();
			e.Handled = true;
			e.TargetScope = (this.Flyout as global::Avalonia.Controls.Flyout)?.Content as Control;
			e.PopScopeAction = PopScopeAction;
		}
	}

	void PopScopeAction()
	{
		// Put the focus in the button before closing the flyout
		this.GetFirstFocusableVisualDescendant()?.Focus();
		
		this.CloseFlyout();

		// We need focus on the button to pop the key tip scope properly
		this.Focus();
	}

	/// <summary>
	/// Called before <see cref="KeyTipService.KeyTipOpeningEvent" /> occurs.
	/// </summary>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			e.IsVisible = this.IsEnabled;
			e.Handled = true;
		}

		base.OnKeyTipOpening(e);
	}

}
