namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

public partial class RibbonGroupLauncherButton {

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroupLauncherButton"/> class.
	/// </summary>
	public RibbonGroupLauncherButton() {
		this.CoerceValue(KeyProperty);
	}

	#region Properties

	/// <summary>Gets or sets the key that identifies the button.</summary>
	public string? Key { get => GetValue(KeyProperty); set => SetValue(KeyProperty, value); }

	/// <summary>Gets or sets the key tip text.</summary>
	public string? KeyTipText { get => GetValue(KeyTipTextProperty); set => SetValue(KeyTipTextProperty, value); }

	/// <summary>Gets or sets the label, used by screen tips and automation.</summary>
	public string? Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

	/// <summary>Gets or sets the footer of the screen tip.</summary>
	public object? ScreenTipFooter { get => GetValue(ScreenTipFooterProperty); set => SetValue(ScreenTipFooterProperty, value); }

	/// <summary>Gets or sets the header of the screen tip.</summary>
	public object? ScreenTipHeader { get => GetValue(ScreenTipHeaderProperty); set => SetValue(ScreenTipHeaderProperty, value); }

	/// <summary>Gets or sets the small icon, shown in place of the default glyph.</summary>
	public object? SmallIcon { get => GetValue(SmallIconProperty); set => SetValue(SmallIconProperty, value); }

	/// <summary>Gets or sets the title, used by screen tips.</summary>
	public string? Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

	#endregion

	#region Methods

	/// <inheritdoc/>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer? container, VariantSize variantSize) => variantSize == VariantSize.Small;

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new ButtonAutomationPeer(this);

	/// <summary>
	/// Clicks the button when its key tip is invoked.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		if (e.Source != this)
			return;
		e.CanRestoreFocus = true;
		e.Handled = true;
		this.OnClick();
	}

	#endregion

}
