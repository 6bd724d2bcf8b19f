namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.Threading;
using global::Avalonia.VisualTree;

/// <summary>
/// Represents a button that displays the content of a collapsed <see cref="RibbonGroup"/> within a flyout.
/// </summary>
[ToolboxItem(false)]
public class RibbonGroupCollapsedButton : BarButton, IHasNestedKeyTipElements
{
	private Control? flyoutContentControl;
	
	/// <summary>
	/// Identifies the IsPopupOpen dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsPopupOpenProperty =
		AvaloniaProperty.Register<RibbonGroupCollapsedButton, bool>(nameof(IsPopupOpen), defaultValue: false);

	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGroupCollapsedButton"/> class.
	/// </summary>
	[SuppressMessage("Reliability", "CA2207:Initialize value type static fields inline", Justification = "Performance is better using explicit static ctor")]
	static RibbonGroupCollapsedButton()
	{
		// Register property change handlers
		RibbonGroupCollapsedButton.IsPopupOpenProperty.Changed.AddClassHandler<RibbonGroupCollapsedButton>((x,e) => x.OnIsPopupOpenChanged(e));

		// Configure ScreenTip properties
		ScreenTipService.ConfigureScreenTipProperties<RibbonGroupCollapsedButton>();
	}

	/// <summary>
	/// Handles the <see cref="InputElement.KeyDown"/> event.
	/// </summary>
	/// <param name="e">The event information.</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		var key = e.Key;
		if (key == Key.Up)
		{
			if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
			{
				if (IsPopupOpen)
				{
					this.WasPopupOpenedWithKeyboard = true;
					this.CloseFlyout();
					e.Handled = true;
				}
			}
		}
		else if (key == Key.Down)
		{
			if (e.KeyModifiers.HasFlag(KeyModifiers.Alt))
			{
				if (!IsPopupOpen)
				{
					this.WasPopupOpenedWithKeyboard = true;
					this.OpenFlyout();
					e.Handled = true;
				}
			}
		}

		base.OnKeyDown(e);
	}

	/// <summary>
	/// Creates <see cref="AutomationPeer"/> for UI Automation.
	/// </summary>
	/// <returns>
	/// The <see cref="AutomationPeer"/>.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new Automation.Peers.RibbonGroupCollapsedButtonAutomationPeer(this);

	/// <summary>
	/// Called when the <see cref="FlyoutBase.Flyout"/> closes.
	/// </summary>
	protected override void OnFlyoutClosed()
	{
		base.OnFlyoutClosed();

		this.InitializeFlyoutContentEventHandling(null);

		this.SetCurrentValue(RibbonGroupCollapsedButton.IsPopupOpenProperty, false);
	}
	
	/// <summary>
	/// Called when the <see cref="FlyoutBase.Flyout"/> opens.
	/// </summary>
	protected override void OnFlyoutOpened()
	{
		base.OnFlyoutOpened();

		this.SetCurrentValue(RibbonGroupCollapsedButton.IsPopupOpenProperty, true);	

		if (this.Flyout is Flyout flyout &&
			flyout.Content is Control contentControl)
		{
			contentControl.Focus();
			this.InitializeFlyoutContentEventHandling(contentControl);
		}

		// Invalidate the visual children of the peer in next dispatcher update
		Dispatcher.UIThread.InvokeAsync(InvalidateAutomationPeerChildren, DispatcherPriority.Loaded);
	}

	/// <summary>
	/// Called when a <see cref="KeyTipOpeningEventArgs"/> is created.
	/// </summary>
	/// <param name="e">The event information.</param>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			e.IsVisible = ScrollableOverflowPresenter.IsDescendantVisibleWithin(this);
			e.Handled = true;
		}

		base.OnKeyTipOpening(e);
	}

	/// <summary>
	/// Gets a value indicating whether the popup is open.
	/// </summary>
	/// <value>
	/// <see langword="true" /> if the popup is open; otherwise, <see langword="false" />.
	/// </value>
	public bool IsPopupOpen => this.GetValue(RibbonGroupCollapsedButton.IsPopupOpenProperty);

	/// <summary>
	/// Returns the <see cref="InputElement"/> serving as the nested KeyTip scope.
	/// </summary>
	/// <returns>
	/// The <see cref="InputElement"/> serving as the nested KeyTip scope.
	/// </returns>
	InputElement? IHasNestedKeyTipElements.GetNestedKeyTipScope() => GetNestedKeyTipScope();
	
	private void InitializeFlyoutContentEventHandling(Control? contentControl = null)
	{
		// Unsubscribe from the previous
		if (this.flyoutContentControl != null)
		{
			this.flyoutContentControl.ContextRequested -= this.OnFlyoutContentControlContextRequested;
			this.flyoutContentControl = null;
		}

		// Subscribe to the new
		this.flyoutContentControl = contentControl;
		if (this.flyoutContentControl != null)
		{
			this.flyoutContentControl.ContextRequested += this.OnFlyoutContentControlContextRequested;
		}
	}

	internal InputElement? GetNestedKeyTipScope()
	{
		if (this.Flyout is Flyout flyout && flyout.Content is Control contentControl)
			return contentControl;

		return null;
	}
	
	private void InvalidateAutomationPeerChildren() => (ControlAutomationPeer.FromElement(this) as Automation.Peers.RibbonGroupCollapsedButtonAutomationPeer)?.ResetChildrenCache();

	private void OnFlyoutContentControlContextRequested(object? sender, ContextRequestedEventArgs e)
	{
		var bar = this.TemplatedParent;
		if (bar is RibbonGroup ribbonGroup &&
			ribbonGroup.GetRootBarControl() is Ribbon ribbon)
			ribbon.NotifyContextRequested(e);
	}

	private void OnIsPopupOpenChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// Ensure the flyout visibility is in sync
		if (this.Flyout is FlyoutBase flyout && flyout.IsOpen != this.IsPopupOpen)
		{
			if (this.IsPopupOpen)
				flyout.ShowAt(this);
			else
				flyout.Hide();
		}
	}
}
