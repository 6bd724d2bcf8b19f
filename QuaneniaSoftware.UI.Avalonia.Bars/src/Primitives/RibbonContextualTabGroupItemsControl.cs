using System.Linq;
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
	/// Places each group over the headers of its visible tabs once a layout pass has placed the headers; measures again when a group
	/// was shown or hidden.
	/// </summary>
	private void OnLayoutUpdated(object? sender, System.EventArgs e) {
		if (this.DesiredSize.Height != this.GetGroupsHeight())
			this.InvalidateMeasure();

		var headers = this.Ribbon?.TabHeaderItemsControl?.GetRealizedContainers().OfType<RibbonTabHeader>().Where(h => h.IsVisible).ToList();
		foreach (var group in this.GetRealizedContainers().OfType<RibbonContextualTabGroup>()) {
			Rect? span = null;
			foreach (var header in headers?.Where(h => ReferenceEquals(h.ContextualTabGroup, group)) ?? [])
				if (header.TranslatePoint(default, this) is { } position)
					span = span?.Union(new Rect(position, header.Bounds.Size)) ?? new Rect(position, header.Bounds.Size);
			if (Canvas.GetLeft(group) != (span?.X ?? 0))
				Canvas.SetLeft(group, span?.X ?? 0);
			if (group.Width != (span?.Width ?? 0))
				group.Width = span?.Width ?? 0;
		}
	}

	/// <summary>
	/// Measures the groups; the control is as high as its highest visible group, and has no height while none is visible.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The desired size.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		var size = base.MeasureOverride(availableSize);
		return new Size(size.Width, this.GetGroupsHeight());
	}

	private double GetGroupsHeight() => this.GetRealizedContainers().Where(c => c.IsVisible).Select(c => c.DesiredSize.Height).DefaultIfEmpty().Max();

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
		this.LayoutUpdated += this.OnLayoutUpdated;

		this.Ribbon?.RequestUpdateContextualTabGroups();
	}

	/// <inheritdoc/>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		this.LayoutUpdated -= this.OnLayoutUpdated;
		base.OnDetachedFromVisualTree(e);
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
