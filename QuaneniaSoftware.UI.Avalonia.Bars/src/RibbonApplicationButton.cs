using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents an application button displayed within a RibbonControl container.
/// </summary>
[ToolboxItem(false)]
public class RibbonApplicationButton : BarButton, ISupportsCoerceKeyTipText
{
	/// <inheritdoc/>
	static RibbonApplicationButton()
	{
		ScreenTipService.ConfigureScreenTipProperties<RibbonApplicationButton>();

		var buttonText = SR.GetString(SRName.UIApplicationButtonText);
		LabelProperty.OverrideDefaultValue<RibbonApplicationButton>(buttonText);
		KeyTipTextProperty.OverrideDefaultValue<RibbonApplicationButton>(BarControlService.KeyTipTextGenerator.FromLabel(buttonText));
	}

	internal bool HasBackstage => Ribbon?.Backstage != null;

	private Ribbon? Ribbon => this.FindAncestorOfType<Ribbon>();

	/// <summary>
	/// Closes the backstage and moves focus back to this button.
	/// </summary>
	private void CloseBackstageWithPopScope()
	{
		CloseBackstage();
		Focus(NavigationMethod.Tab);
	}

	/// <summary>
	/// Closes the backstage of the root ribbon.
	/// </summary>
	private void CloseBackstage()
	{
		if (Ribbon is Ribbon ribbon)
			ribbon.IsBackstageOpen = false;
	}

	/// <summary>
	/// Handles when the item is clicked.
	/// </summary>
	protected override void OnClick()
	{
		if (HasBackstage)
			OpenBackstage();
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new RibbonApplicationButtonAutomationPeer(this);

	/// <summary>
	/// Called when access keys and key tips are invoked for the current element.
	/// </summary>
	protected override void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source == this && HasBackstage)
		{
			OpenBackstage();

			// If this buton has a backstage...
			if (Ribbon?.Backstage is RibbonBackstage ribbonBackstage)
			{
				// Mark the opening of the IsOpen ribbon backstage as a new scope
				e.TargetScope = ribbonBackstage;
				e.PopScopeAction = CloseBackstageWithPopScope;
			}
		}
	}

	/// <summary>
	/// Called when access keys and key tips are being displayed for the current element, but before they are invoked.
	/// </summary>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
			e.VerticalOffset = 2;
	}

	/// <summary>
	/// Opens the backstage of the root ribbon.
	/// </summary>
	private void OpenBackstage()
	{
		if (Ribbon is Ribbon ribbon)
			ribbon.IsBackstageOpen = true;
	}

}
