namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using global::Avalonia.Automation.Peers;
using global::Avalonia.Interactivity;

/// <summary>
/// Represents the customization button on the quick access toolbar in a <see cref="Ribbon"/>.
/// </summary>
/// <remarks><para>Use <see cref="MenuButtonBase.PopupMenu"/> to provide the popup menu content for the button - otherwise it will
/// be taken from
/// <see cref="Ribbon.QuickAccessToolBarDefaultCustomizeButtonMenu"/>.</para></remarks>
public class RibbonQuickAccessToolBarCustomizeButton : BarPopupButtonBase, ISupportsCoerceKeyTipText {
	/// <summary>
	/// Initializes static members of the <see cref="RibbonQuickAccessToolBarCustomizeButton"/> class.
	/// </summary>
	static RibbonQuickAccessToolBarCustomizeButton() {
		BarControlService.IsInRibbonQuickAccessToolBarProperty.OverrideDefaultValue<RibbonQuickAccessToolBarCustomizeButton>(true);
		ScreenTipService.ConfigureScreenTipProperties<RibbonQuickAccessToolBarCustomizeButton>();
	}

	/// <summary>
	/// Raises the <see cref="MenuButtonBase.Click"/> event.
	/// </summary>
	protected override void OnClick() {
		if (!this.IsOpen)
			this.Open();

		base.OnClick();
	}

	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Returns an instance of the <see cref="AutomationPeer"/> representing the
	/// <see cref="RibbonQuickAccessToolBarCustomizeButton"/> with which it's being called.
	/// </summary>
	/// <returns>An instance of the <see cref="RibbonQuickAccessToolBarCustomizeButtonAutomationPeer"/>.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new Automation.Peers.RibbonQuickAccessToolBarCustomizeButtonAutomationPeer(this);

	/// <summary>
	/// Invoked before <see cref="Open"/> opens the popup.
	/// </summary>
	/// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains event data.</param>
	protected override void OnOpening(CancelRoutedEventArgs e) {
		base.OnOpening(e);

		if (e?.Handled != true) this.Ribbon?.InitializeQuickAccessToolBarCustomizeButtonMenu(this);
	}

	/// <summary>
	/// Called immediately before the key tip opens for an item within the item container.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		if (ReferenceEquals(e.Source, this))
			e.IsVisible = this.IsEnabled && this.Ribbon?.QuickAccessToolBar?.IsCustomizeButtonVisible==true;
	}
}
