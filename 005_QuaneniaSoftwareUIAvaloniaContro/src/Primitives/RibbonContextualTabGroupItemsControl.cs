using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents an <see cref="ItemsControl"/> that hosts <see cref="RibbonContextualTabGroup"/> controls.
/// </summary>
public class RibbonContextualTabGroupItemsControl : ItemsControl {
	private Ribbon? Ribbon => BarControlService.GetRootBarControl(this) as Ribbon;

	/// <summary>
	/// Undoes the effects of the PrepareContainerForItemOverride method.
	/// </summary>
	/// <param name="container">The container element.</param>
	protected override void ClearContainerForItemOverride(Control container) {
		BarsHelper.ClearCommonParentElementPropertyBindings(container,
			Ribbon.LayoutModeProperty
		);

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Creates or identifies the element that is used to display the given item.
	/// </summary>
	/// <returns>
	/// The element that is used to display the given item.
	/// </returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		return
			(itemContainerTemplateSelector != null ? BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item) : null) ??
			 new RibbonContextualTabGroup();
	}

	/// <summary>
	/// Determines if the specified item is (or is eligible to be) its own container.
	/// </summary>
	/// <param name="item">The item to check.</param>
	/// <returns>
	/// <c>true</c> if the item is (or is eligible to be) its own container; otherwise, <c>false</c>.
	/// </returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		if (item is Visual) {
			recycleKey = null;
			return false;
		}
		recycleKey = DefaultRecycleKey;
		return true;
	}

	/// <summary>
	/// Invoked when an unhandled global::Avalonia.VisualTree.Visual.AttachedToVisualTree routed event reaches
	/// an element in its route that is derived from this class. Implement this method to add class handling for this event.
	/// </summary>
	/// <param name="e">Contains information about the event and event data.</param>
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);

		this.Ribbon?.RequestUpdateContextualTabGroups();
	}

	/// <summary>
	/// Prepares the control to display the item.
	/// </summary>
	/// <param name="container">The container element.</param>
	/// <param name="item">The item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.BindToCommonPropertiesFromParentElement(container,
			this,
			Ribbon.LayoutModeProperty
		);

		base.PrepareContainerForItemOverride(container, item, index);
	}
}
