namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using global::Avalonia.Controls;

/// <summary>
/// Represents a <see cref="TabControl"/> for use as the container for tool windows.
/// </summary>
public class ToolWindowContainerTabControl : AdvancedTabControl {

	/// <summary>
	/// Is called when a container previously created by <see cref="CreateContainerForItemOverride"/> is
	/// no longer required.
	/// </summary>
	/// <param name="element">The container.</param>
	protected override void ClearContainerForItemOverride(Control element) {
		// Each property cleared here has a matching BindToProperty in
		// PrepareContainerForItemOverride. Add or remove both together, or a reused container
		// keeps the previous window's values.
		if (element is AdvancedTabItem container) {
			container.ClearValue(AdvancedTabItem.CanCloseProperty);
			container.ClearValue(AdvancedTabItem.ContextContentTemplateProperty);
			container.ClearValue(AdvancedTabItem.FlashColorProperty);
			container.ClearValue(AdvancedTabItem.FlashModeProperty);
			container.ClearValue(AdvancedTabItem.IconProperty);
			container.ClearValue(AdvancedTabItem.IconTemplateProperty);
			container.ClearValue(AdvancedTabItem.TintColorProperty);
			container.ClearValue(ToolTip.TipProperty);
		}

		// Base runs only after the window-specific values have been cleared.
		base.ClearContainerForItemOverride(element);
	}

	/// <summary>
	/// Creates or identifies the element that is used to display the given item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key of the item.</param>
	/// <returns>The element that is used to display the given item.</returns>
	protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
		=> new DockingWindowContainerTabItem();

	/// <summary>
	/// Prepares the specified element to display the specified item.
	/// </summary>
	/// <param name="element">The element that is used to display the given item.</param>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	protected override void PrepareContainerForItemOverride(Control element, object item, int index) {
		// The base preparation comes first, and the bindings below are layered on top of it.
		base.PrepareContainerForItemOverride(element, item, index);

		if (element is AdvancedTabItem container
			&& item is DockingWindow dockingWindow
		) {
			// When the window is its own container and IsHeaderSet() returns true, no bindings are added.
			// The clear step still resets these properties later.
			if (ReferenceEquals(container, item) && container.IsHeaderSet())
				return;

			// Each container property tracks the matching docking-window property for as long as
			// the container shows that window.
			container.BindToProperty(AdvancedTabItem.CanCloseProperty, dockingWindow, DockingWindow.CanCloseResolvedProperty);
			container.BindToProperty(AdvancedTabItem.ContextContentTemplateProperty, dockingWindow, ToolWindow.ToolWindowContainerTabContextContentTemplateProperty);
			container.BindToProperty(AdvancedTabItem.FlashColorProperty, dockingWindow, DockingWindow.TabFlashColorProperty);
			container.BindToProperty(AdvancedTabItem.FlashModeProperty, dockingWindow, DockingWindow.TabFlashModeProperty);
			container.BindToProperty(AdvancedTabItem.IconProperty, dockingWindow, DockingWindow.IconProperty);
			container.BindToProperty(AdvancedTabItem.IconTemplateProperty, dockingWindow, DockingWindow.IconTemplateProperty);
			container.BindToProperty(AdvancedTabItem.TintColorProperty, dockingWindow, DockingWindow.TabTintColorProperty);
			container.BindToProperty(ToolTip.TipProperty, dockingWindow, DockingWindow.TabToolTipProperty);
		}
	}
}
