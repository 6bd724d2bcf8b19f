namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;


partial class BarMenuItem
{
	/// <summary>
	/// Gets a value indicating whether the command can effectively be executed.
	/// </summary>
	/// <value><c>true</c> if the command can be executed; otherwise, <c>false</c>.</value>
	public bool CanEffectivelyExecute
	{
		// Recomputed by UpdateEnabledProperties. IsEnabledCore reads it, so changing it changes
		// whether the item is enabled.
		get => GetValue(CanEffectivelyExecuteProperty);
		protected set => SetValue(CanEffectivelyExecuteProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether the popup can effectively be opened.
	/// </summary>
	/// <value><c>true</c> if the popup can be opened; otherwise, <c>false</c>.</value>
	public bool CanEffectivelyOpenPopup {
		// Only true when a submenu exists. CoerceSubMenuOpen refuses to open the submenu while
		// this is false.
		get => GetValue(CanEffectivelyOpenPopupProperty);
		protected set => SetValue(CanEffectivelyOpenPopupProperty, value);
	}
}
