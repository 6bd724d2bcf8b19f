namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Interactivity;

/// <summary>
/// Represents a special button in a <see cref="Ribbon"/> that displays when
/// <see cref="BarControlService.IsInRibbonMenuButtonProperty"/> is <see langword="true"/>.
/// </summary>
/// <remarks>
/// <para>Use <see cref="MenuButtonBase.PopupMenu"/> to provide the popup menu content for the button - otherwise it will
/// be taken from <see cref="Ribbon.OptionsButtonContextMenu"/>.</para>
/// <para>The <see cref="MenuButtonBase.PopupMenu"/> content can be defined in XAML; however, it's recommended
/// that it be defined in a <see cref="MenuDefinition"/> or <see cref="ContextMenuDefinition"/> class with a
/// <see cref="BarDefinitionCollection"/>, deriving the type from <see cref="MenuOwner"/> or
/// <see cref="ContextMenuOwner"/>, respectively.</para>
/// <note type="tip">
/// <para>If the popup menu content is defined in a <see cref="MenuDefinition"/>or
/// <see cref="ContextMenuDefinition"/> fill the <see cref="MenuOwner.Content"/> or
/// <see cref="ContextMenuOwner.Content"/>, respectively, with an instance of the derived class rather than
/// assigning it to <see cref="MenuButtonBase.PopupMenu"/>.</para>
/// </note>
/// </remarks>
[ToolboxItem(false)]
public class RibbonOptionsButton : BarPopupButtonBase, ISupportsCoerceKeyTipText {
	static RibbonOptionsButton() {
		ScreenTipService.ConfigureScreenTipProperties<RibbonOptionsButton>();
	}

	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Returns an instance of the <see cref="AutomationPeer"/> representing the
	/// <see cref="RibbonOptionsButton"/> with which it's being called.
	/// </summary>
	/// <returns>An instance of the <see cref="RibbonOptionsButtonAutomationPeer"/>.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new Automation.Peers.RibbonOptionsButtonAutomationPeer(this);

	/// <summary>
	/// Called immediately before the key tip opens for an item within the item container.
	/// </summary>
	/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
	protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		if (ReferenceEquals(e.Source, this))
			e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
	}

	/// <summary>
	/// Invoked before <see cref="Open"/> opens the popup.
	/// </summary>
	/// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains event data.</param>
	protected override void OnOpening(CancelRoutedEventArgs e) {
		base.OnOpening(e);

		if (e?.Handled != true) this.Ribbon?.InitializeOptionsButtonMenu(this);
	}
}
