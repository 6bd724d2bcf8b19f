namespace QuaneniaSoftware.UI.Avalonia.Controls;

public partial class SegmentedBarItem {

	/// <summary>
	/// Gets or sets a value indicating whether the item is selected.
	/// </summary>
	public bool IsSelected {
		get => GetValue(IsSelectedProperty);
		set => SetValue(IsSelectedProperty, value);
	}

}
