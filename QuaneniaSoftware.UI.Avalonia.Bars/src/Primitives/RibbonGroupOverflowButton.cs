namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Threading;
using Automation.Peers;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Interactivity;
using global::Avalonia.Threading;

/// <summary>
/// Represents a button that opens up the hidden <see cref="RibbonGroup"/> content.
/// </summary>
[ToolboxItem(false)]
public class RibbonGroupOverflowButton : BarPopupButtonBase
{
	private List<IDisposable>? reversableBindings;

	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGroupOverflowButton"/> class.
	/// </summary>
	static RibbonGroupOverflowButton()
	{
		// Set property default values
		BarControlService.IsOverflowMenuItemHostProperty.OverrideDefaultValue<RibbonGroupOverflowButton>(true);

		// Configure ScreenTip properties
		ScreenTipService.ConfigureScreenTipProperties<RibbonGroupOverflowButton>();
	}

	private static void DisposeReversableBindings(List<IDisposable>? bindings)
	{
		if (bindings != null)
		{
			foreach (var binding in bindings)
				binding?.Dispose();
		}
	}
	
	private Ribbon? Ribbon => this.GetRootBarControl() as Ribbon;

	/// <summary>
	/// Handles the <see cref="Popup.Closed"/> event.
	/// </summary>
	/// <param name="e">The event arguments.</param>
	protected override void OnClosed(RoutedEventArgs e)
	{
		var reversableBindings = Interlocked.Exchange(ref this.reversableBindings, null);
		if (reversableBindings != null)
		{
			// Dispose the bindings asynchronously on the UI thread
			_ = Dispatcher.UIThread.InvokeAsync(() => RibbonGroupOverflowButton.DisposeReversableBindings(reversableBindings));
		}

		base.OnClosed(e);
	}

	/// <summary>
	/// Creates an <see cref="AutomationPeer"/> for UI Automation.
	/// </summary>
	/// <returns>
	/// An <see cref="AutomationPeer"/> object for the <see cref="RibbonGroupOverflowButton"/>.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new Automation.Peers.RibbonGroupOverflowButtonAutomationPeer(this);

	/// <summary>
	/// Called when a <see cref="KeyTipOpeningEventArgs"/> is created.
	/// </summary>
	/// <param name="e">The event information.</param>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipRightAtTargetCenter;
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
			e.Handled = true;
		}
	}
	
	/// <summary>
	/// Responds to the <see cref="PopupBase.Opening"/> event.
	/// </summary>
	/// <param name="e">The <see cref="CancelRoutedEventArgs"/> instance containing the event data.</param>
	protected override void OnOpening(CancelRoutedEventArgs e)
	{
		base.OnOpening(e);

		// Initialize the overflow menu if the event was not cancelled
		if (e?.Handled != true)
		{
			var reversableBindings = this.Ribbon?.InitializeRibbonGroupOverflowButtonMenu(this);
			RibbonGroupOverflowButton.DisposeReversableBindings(Interlocked.Exchange(ref this.reversableBindings, reversableBindings));
		}
	}
}
