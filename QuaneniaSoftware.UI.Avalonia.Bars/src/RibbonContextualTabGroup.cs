using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a logical tab group that displays related contextual tabs (e.g. Chart Tools).
/// </summary>
/// <remarks>
/// <para>
/// This control does not typically provide visual UI, it just allows you to define a key and title for a set of related <see cref="RibbonTabItem"/> objects.
/// </para>
/// </remarks>
public class RibbonContextualTabGroup : ContentControl, ISupportsCoerceLabel
{
	/// <summary>
	/// Identifies the <see cref="Key"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty =
		BarControlService.KeyProperty.AddOwner<RibbonContextualTabGroup>();

	/// <summary>
	/// Identifies the <see cref="Label"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty =
		BarControlService.LabelProperty.AddOwner<RibbonContextualTabGroup>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		BarControlService.TitleProperty.AddOwner<RibbonContextualTabGroup>();

	/// <inheritdoc/>
	static RibbonContextualTabGroup()
	{
		IsVisibleProperty.OverrideDefaultValue<RibbonContextualTabGroup>(false);

		KeyProperty.Changed.AddClassHandler<RibbonContextualTabGroup>((x, e) => x.OnKeyChanged());
		IsVisibleProperty.Changed.AddClassHandler<RibbonContextualTabGroup>((x, e) => x.OnIsVisibleChanged());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonContextualTabGroup"/> class.
	/// </summary>
	public RibbonContextualTabGroup()
	{
		this.CoerceValue(KeyProperty);
	}

	/// <summary>
	/// Coerces the visibility of child <see cref="RibbonTabItem"/> instances.
	/// </summary>
	private void CoerceChildTabItemVisibility()
	{
		foreach (var childTabItem in this.GetChildTabItems())
			childTabItem.CoerceValue(RibbonContextualTabGroup.IsVisibleProperty);
	}

	/// <summary>
	/// Gets an enumerable collection of child <see cref="RibbonTabItem"/> objects.
	/// </summary>
	private IEnumerable<RibbonTabItem> GetChildTabItems()
	{
		if (this.Ribbon is Ribbon ribbon)
		{
			// Get the child TabItems
			HashSet<RibbonTabItem>? tabItems = null;
			ribbon.ExecuteOnItemsControlChildren<RibbonTabItem>(x =>
			{
				tabItems ??= [];
				tabItems.Add(x);
			});

			// Yield return the TabItems
			if (tabItems is not null)
			{
				foreach (var tabItem in tabItems)
					yield return tabItem;
			}
		}
	}

	/// <summary>
	/// Called when the <see cref="KeyProperty"/> value changes.
	/// </summary>
	private void OnKeyChanged()
	{
		this.Ribbon?.RequestUpdateContextualTabGroups();
	}

	/// <summary>
	/// Called when the <see cref="Visual.IsVisibleProperty"/> property value changes.
	/// </summary>
	private void OnIsVisibleChanged()
	{
		CoerceChildTabItemVisibility();
	}

	/// <summary>
	/// Gets the root <see cref="Ribbon"/> container.
	/// </summary>
	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;
}
