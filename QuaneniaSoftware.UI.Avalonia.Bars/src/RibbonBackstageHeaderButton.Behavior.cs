namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RibbonBackstageHeaderButton
{
	/// <summary>Gets or sets whether clicking the button closes the backstage.</summary>
	public bool CanCloseBackstage { get => GetValue(CanCloseBackstageProperty); set => SetValue(CanCloseBackstageProperty, value); }

	/// <summary>Gets or sets the label.</summary>
	public string Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

	/// <summary>Gets or sets the small icon.</summary>
	public object? SmallIcon { get => GetValue(SmallIconProperty); set => SetValue(SmallIconProperty, value); }

	/// <summary>
	/// Clicks the button when its key tip is invoked.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source != this)
			return;
		e.Handled = true;
		this.OnClick();
	}

	/// <summary>
	/// Called before the key tip of the button opens.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
	}

	/// <summary>
	/// Runs the command, then closes the backstage when <see cref="CanCloseBackstage"/> is set.
	/// </summary>
	protected override void OnClick()
	{
		base.OnClick();
		if (this.CanCloseBackstage && (BarControlService.GetRootBarControl(this) is Ribbon ribbon))
			ribbon.IsBackstageOpen = false;
	}
}
