namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Controls;

/// <summary>
/// Represents a separator within a <see cref="BarMenuItem" />.
/// </summary>
[ToolboxItem(false)]
public class BarMenuSeparator : Separator
{
	/// <summary>
	/// Initializes the <see cref="BarMenuSeparator"/> class.
	/// </summary>
	static BarMenuSeparator()
	{
		// Separators count as menu controls, so a parent BarMenuItem places them directly without
		// wrapping them.
		BarControlService.IsMenuControlProperty.OverrideDefaultValue(typeof(BarMenuSeparator), true);
	}
}
