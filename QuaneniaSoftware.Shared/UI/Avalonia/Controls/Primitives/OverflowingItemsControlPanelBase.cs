using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Provides the base class of the items panels of <see cref="IOverflowingItemsControl"/> controls: it realizes a container for every item,
/// and a derived panel moves each container into this panel or into the overflow panel of the items control while it measures.
/// </summary>
public abstract class OverflowingItemsControlPanelBase : VirtualizingPanel {

	private readonly List<Control> containers = new();
	private readonly HashSet<Control> ownContainers = new();

	/// <summary>
	/// Identifies the <c>OverflowedItemCount</c> attached property: the number of items of an items control that are in its overflow panel.
	/// </summary>
	public static readonly AttachedProperty<int> OverflowedItemCountProperty =
		global::Avalonia.AvaloniaProperty.RegisterAttached<OverflowingItemsControlPanelBase, ItemsControl, int>("OverflowedItemCount");

	#region Properties

	/// <summary>
	/// Gets whether the items control can overflow and has an overflow panel.
	/// </summary>
	protected bool IsOverflowSupported => (ItemsControl as IOverflowingItemsControl) is { CanOverflow: true, OverflowPanel: not null };

	private Panel? OverflowPanel => (ItemsControl as IOverflowingItemsControl)?.OverflowPanel;

	#endregion

	#region Methods

	/// <summary>
	/// Sets the number of items of the items control that are in its overflow panel.
	/// </summary>
	/// <param name="itemsControl">The items control.</param>
	/// <param name="value">The number of overflowed items.</param>
	public static void SetOverflowedItemCount(ItemsControl itemsControl, int value) => itemsControl.SetValue(OverflowedItemCountProperty, value);

	/// <inheritdoc/>
	protected override Control? ContainerFromIndex(int index) => ((index >= 0) && (index < containers.Count)) ? containers[index] : null;

	/// <inheritdoc/>
	protected override IEnumerable<Control>? GetRealizedContainers() => containers;

	/// <inheritdoc/>
	protected override int IndexFromContainer(Control container) => containers.IndexOf(container);

	/// <summary>
	/// Moves a container into the overflow panel of the items control, at the specified index there.
	/// </summary>
	/// <param name="index">The index in the overflow panel.</param>
	/// <param name="child">The container.</param>
	protected void MoveChildToOverflowPanel(int index, Control child) {
		if (OverflowPanel is not { } overflowPanel)
			return;
		var children = overflowPanel.Children;
		var currentIndex = children.IndexOf(child);
		if (currentIndex < 0) {
			if (Children.Contains(child))
				RemoveInternalChild(child);
			children.Insert(Math.Clamp(index, 0, children.Count), child);
		}
		else if ((currentIndex != index) && (index >= 0) && (index < children.Count))
			children.Move(currentIndex, index);
	}

	/// <summary>
	/// Moves a container into this panel, at the specified index.
	/// </summary>
	/// <param name="index">The index in this panel.</param>
	/// <param name="child">The container.</param>
	protected void MoveChildToThisPanel(int index, Control child) {
		var currentIndex = Children.IndexOf(child);
		if (currentIndex < 0) {
			OverflowPanel?.Children.Remove(child);
			InsertInternalChild(Math.Clamp(index, 0, Children.Count), child);
		}
		else if ((currentIndex != index) && (index >= 0) && (index < Children.Count))
			Children.Move(currentIndex, index);
	}

	/// <inheritdoc/>
	protected override void OnItemsChanged(IReadOnlyList<object?> items, NotifyCollectionChangedEventArgs e) {
		base.OnItemsChanged(items, e);
		RemoveAllContainers(OverflowPanel, ItemContainerGenerator);
		InvalidateMeasure();
	}

	/// <inheritdoc/>
	protected override void OnItemsControlChanged(ItemsControl? oldValue) {
		RemoveAllContainers((oldValue as IOverflowingItemsControl)?.OverflowPanel, oldValue?.ItemContainerGenerator);
		base.OnItemsControlChanged(oldValue);
	}

	/// <summary>
	/// Creates a container for each item that has none yet and adds it to this panel.
	/// </summary>
	protected void RealizeAllContainers() {
		var items = Items;
		if ((ItemContainerGenerator is not { } generator) || (containers.Count == items.Count))
			return;

		for (var index = containers.Count; index < items.Count; index++) {
			var item = items[index];
			Control container;
			if (generator.NeedsContainer(item, index, out var recycleKey))
				container = generator.CreateContainer(item, index, recycleKey);
			else {
				container = (Control)item!;
				ownContainers.Add(container);
			}
			generator.PrepareItemContainer(container, item, index);
			containers.Add(container);
			AddInternalChild(container);
			generator.ItemContainerPrepared(container, item, index);
		}
	}

	private void RemoveAllContainers(Panel? overflowPanel, global::Avalonia.Controls.Generators.ItemContainerGenerator? generator) {
		// While the panel detaches from its items control, it has none any more and clears its own children afterwards.
		foreach (var container in containers) {
			if (!Children.Contains(container))
				overflowPanel?.Children.Remove(container);
			else if (ItemsControl != null)
				RemoveInternalChild(container);
			if (!ownContainers.Contains(container))
				generator?.ClearItemContainer(container);
		}
		containers.Clear();
		ownContainers.Clear();
	}

	/// <inheritdoc/>
	protected override Control? ScrollIntoView(int index) {
		RealizeAllContainers();
		return ContainerFromIndex(index);
	}

	#endregion

}
