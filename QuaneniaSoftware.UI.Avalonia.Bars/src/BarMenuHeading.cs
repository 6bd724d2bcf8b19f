namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Controls;

/// <summary>
/// Represents the heading within a Bar menu.
/// </summary>
[ToolboxItem(false)]
public class BarMenuHeading : Separator
{
	/// <summary>
	/// Identifies the Label (or title) dependency property.
	/// </summary>
	/// <remarks>Underlying value type is <see cref="String" /> and default value is `null`.</remarks>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarMenuHeading>();

	/// <summary>
	/// Initializes the <see cref="BarMenuHeading"/> class.
	/// </summary>
	static BarMenuHeading()
	{
		// Headings show their label by default, and count as menu controls, so a parent
		// BarMenuItem places them directly without wrapping them in a container.
		BarControlService.IsLabelVisibleProperty.OverrideDefaultValue(typeof(BarMenuHeading), true);
		BarControlService.IsMenuControlProperty.OverrideDefaultValue(typeof(BarMenuHeading), true);
	}
}
