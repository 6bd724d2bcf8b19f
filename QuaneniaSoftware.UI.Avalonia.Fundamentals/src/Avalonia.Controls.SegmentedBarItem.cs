using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a single segmented bar item.
/// </summary>
[PseudoClasses(":selected")]
public partial class SegmentedBarItem : ContentControl, ISelectable
{
	/// <summary>
	/// Identifies the <see cref="IsSelected"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSelectedProperty = SelectingItemsControl.IsSelectedProperty
		.AddOwner<SegmentedBarItem>();
	
	/// <summary>
	/// Initializes static members of the <see cref="SegmentedBarItem"/> class.
	/// </summary>
	static SegmentedBarItem()
	{
		FocusableProperty.OverrideDefaultValue<SegmentedBarItem>(true);

		IsSelectedProperty.Changed.AddClassHandler<SegmentedBarItem>((x, e) => x.OnIsSelectedChanged());
	}

	/// <summary>
	/// Called when the <see cref="IsSelectedProperty"/> value is changed.
	/// </summary>
	private void OnIsSelectedChanged() {
		PseudoClasses.Set(":selected", IsSelected);
	}
}
