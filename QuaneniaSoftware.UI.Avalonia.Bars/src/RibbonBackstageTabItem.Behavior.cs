namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RibbonBackstageTabItem
{
	/// <summary>Gets the icon that the header shows for its variant size.</summary>
	public object? IconResolved => GetValue(IconResolvedProperty);

	/// <summary>Gets or sets the label of the header.</summary>
	public string? Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

	/// <summary>Gets or sets the variant size of the header of the tab.</summary>
	public VariantSize VariantSize { get => GetValue(VariantSizeProperty); set => SetValue(VariantSizeProperty, value); }

	/// <summary>
	/// Selects the tab when its key tip is invoked.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source != this)
			return;
		e.Handled = true;
		this.SetCurrentValue(IsSelectedProperty, true);
	}

	/// <summary>
	/// Called before the key tip of the tab opens.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
	}

	private void OnVariantSizeChanged()
	{
		this.PseudoClasses.SetWorkaround(":variant-small", this.VariantSize == VariantSize.Small);
		this.PseudoClasses.SetWorkaround(":variant-medium", this.VariantSize == VariantSize.Medium);
		this.PseudoClasses.SetWorkaround(":variant-large", this.VariantSize == VariantSize.Large);
		BarControlService.RequestCoerceIconResolvedPropertyValue(this);
	}
}
