using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.VisualTree;
using System;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Implements helper methods used in bar logic.
/// </summary>
internal static class BarsHelper {
	private static Control GetRootTemplatedParent(Control element) {
		return (element
			.GetVisualAncestors()
			.FirstOrDefault(v => v is PopupRoot)?
			.Parent?
			.TemplatedParent as Control) is Control parent ? GetRootTemplatedParent(parent) ?? parent : null;
	}

	private static readonly AvaloniaProperty[] BarBaseCommonProperties = new AvaloniaProperty[] {
		BarControlService.ItemContainerTemplateSelectorProperty,
		BarControlService.RootBarControlProperty,
		ThemeProperties.IsAnimationEnabledProperty
	};
	/// <summary>
	/// Copies the values of a set of common control properties from the specified parent element.
	/// </summary>
	/// <param name="childObj">The child object.</param>
	/// <param name="parentElement">The parent element.</param>
	/// <param name="additionalProperties">Additional properties to copy.</param>
	public static void BindToCommonPropertiesFromParentElement(this AvaloniaObject childObj, Visual parentElement, params AvaloniaProperty[] additionalProperties) {
		if ((parentElement != null) && (childObj != null)) {
			var properties = ((additionalProperties == null) ? BarBaseCommonProperties : BarBaseCommonProperties.Union(additionalProperties));
			childObj.BindToPropertiesFromParentElement(parentElement, properties.ToArray());
		}
	}
	/// <summary>
	/// Copies the values of the specified properties from the specified parent element.
	/// </summary>
	/// <param name="childObj">The child object.</param>
	/// <param name="parentElement">The parent element.</param>
	/// <param name="properties">The properties to copy.</param>
	public static void BindToPropertiesFromParentElement(this AvaloniaObject childObj, Visual parentElement, params AvaloniaProperty[] properties) {
		if ((parentElement != null) && (childObj != null) && (properties != null)) {
			foreach (AvaloniaProperty property in properties)
				if (property != null) {
					var visual = childObj as Visual;
					if (visual != null)
						visual.BindToProperty(property, parentElement, property, BindingMode.OneWay);
					else
						childObj.SetValue(property, parentElement.GetValue(property));
				}
		}
	}
	/// <summary>
	/// Clears bindings to a set of common parent element properties.
	/// </summary>
	/// <param name="childObj">The child object.</param>
	/// <param name="additionalProperties">Additional properties to clear.</param>
	public static void ClearCommonParentElementPropertyBindings(this AvaloniaObject childObj, params AvaloniaProperty[] additionalProperties) {
		if (childObj != null) {
			var properties = ((additionalProperties == null) ? BarBaseCommonProperties : BarBaseCommonProperties.Union(additionalProperties));
			childObj.ClearParentElementPropertyBindings(properties.ToArray());
		}
	}
	/// <summary>
	/// Clears bindings to parent element properties.
	/// </summary>
	/// <param name="childObj">The child object.</param>
	/// <param name="properties">The properties to clear.</param>
	public static void ClearParentElementPropertyBindings(this AvaloniaObject childObj, params AvaloniaProperty[] properties) {
		if ((childObj != null) && (properties != null)) {
			foreach (AvaloniaProperty property in properties)
				if (property != null)
					childObj.ClearValue(property);
		}
	}
	/// <summary>
	/// Creates a control container for a specified item at a specified index within an <see cref="ItemsControl"/> whose item containers are produced by an <see cref="IItemContainerTemplateSelector"/>.
	/// </summary>
	/// <param name="templateSelector">The template selector.</param>
	/// <param name="parentItemsControl">The parent <see cref="ItemsControl"/>.</param>
	/// <param name="item">The item to create the container for.</param>
	/// <returns>The item container.</returns>
	public static Control CreateItemsControlContainer(this IItemContainerTemplateSelector templateSelector, ItemsControl parentItemsControl, object item) {
		var dataTemplate = templateSelector?.SelectTemplate(item, parentItemsControl);

		// If no data template was selected, see if the item is a control that can be used directly
		if (dataTemplate == null) {
			if (item is Control control)
				return control;
		}

		// Otherwise, build the container from the selected data template, if any
		return dataTemplate?.Build(item);
	}
	/// <summary>
	/// Executes a specified action for all children of a specified items control.
	/// </summary>
	/// <typeparam name="T">The type of control that will be yielded.</typeparam>
	/// <param name="itemsControl">The items control.</param>
	/// <param name="action">The action to execute.</param>
	public static void ExecuteOnItemsControlChildren<T>(this ItemsControl itemsControl, Action<T> action) where T : Control {
		if (itemsControl != null) {
			if (action != null) {
				for (int index = 0; index < itemsControl.Items.Count; index++) {
					if (itemsControl.Items[index] is T element)
						action(element);
					else {
						element = (itemsControl.ContainerFromIndex(index) as T);
						if (element != null)
							action(element);
					}
				}
			}
		}
	}
	/// <summary>
	/// Returns the root bar control of the specified object.
	/// </summary>
	/// <param name="obj">The object.</param>
	/// <returns>The root bar control, or <see langword="null"/>.</returns>
	public static IRootBarControl? GetRootBarControl(this AvaloniaObject obj) => BarControlService.GetRootBarControl(obj);

	/// <summary>
	/// Returns the variant size of the specified object.
	/// </summary>
	/// <param name="obj">The object.</param>
	/// <returns>The variant size.</returns>
	public static VariantSize GetVariantSize(this AvaloniaObject obj) => BarControlService.GetVariantSize(obj);

	/// <summary>
	/// Returns the largest variant size, up to that of its parent, that an item supports; a collapsed parent shows its content (in its popup)
	/// at the large size.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="parentVariantSize">The variant size of the parent.</param>
	/// <returns>The variant size of the item.</returns>
	public static VariantSize GetSupportedVariantSize(Control item, VariantSize parentVariantSize) {
		var size = (parentVariantSize == VariantSize.Collapsed) ? VariantSize.Large : parentVariantSize;
		if (item is IVariantSizeItem variantSizeItem) {
			while ((size > VariantSize.Small) && !variantSizeItem.IsVariantSizeSupported(null, size))
				size--;
		}

		return size;
	}

	/// <summary>
	/// Raises the event that a menu of a root bar control is opening on the element whose menu opens, so that handlers see it as the source;
	/// it bubbles up to the root bar control.
	/// </summary>
	/// <param name="source">The element whose menu opens.</param>
	/// <param name="routedEvent">The menu opening event of the root bar control.</param>
	/// <returns><see langword="true"/> if no handler cancelled the opening; otherwise, <see langword="false"/>.</returns>
	public static bool RaiseMenuOpening(Control source, RoutedEvent<BarMenuEventArgs> routedEvent) {
		var e = new BarMenuEventArgs(routedEvent, source);
		source.RaiseEvent(e);
		return !e.Cancel;
	}

	/// <summary>
	/// Renders what the items panel of an items control draws over its children, such as separators, after the control itself.
	/// </summary>
	/// <param name="itemsControl">The items control.</param>
	/// <param name="context">The drawing context of the items control.</param>
	public static void RenderItemsPanel(this ItemsControl itemsControl, DrawingContext context) {
		if ((itemsControl.ItemsPanelRoot is IRenderingControl renderingPanel) && (itemsControl.ItemsPanelRoot.TranslatePoint(default, itemsControl) is { } offset)) {
			using (context.PushTransform(Matrix.CreateTranslation(offset.X, offset.Y)))
				renderingPanel.Render(context);
		}
	}

	/// <summary>
	/// Returns the root <see cref="IRootBarControl"/> visual ancestor.
	/// </summary>
	/// <param name="element">The visual element to retrieve the ancestor of.</param>
	/// <returns>The ancestor <see cref="IRootBarControl"/>, if found; otherwise, <see langword="null"/>.</returns>
	public static IRootBarControl GetRootBarControlVisualAncestor(this Visual element) {
		// Loop through all ancestors
		var ancestors = (element?.GetVisualAncestors());
		if (ancestors != default) {
			foreach (var ancestor in ancestors) {
				if (ancestor is IRootBarControl rootBarControl)
					return rootBarControl;
				else if (ancestor is ItemsPresenter itemsPresenter) {
					if (itemsPresenter.TemplatedParent is Ribbon ribbon)
						return ribbon;
				}
				else if (ancestor is RibbonQuickAccessToolBarOverflowPanel overflowPanel) {
					if (overflowPanel.TemplatedParent is RibbonQuickAccessToolBar quickAccessToolBar)
						return quickAccessToolBar.Ribbon;
				}
				else if (ancestor is PopupRoot popupRoot) {
					// .Parent = Popup -> .TemplatedParent = Bar(...)
					var bar = popupRoot.Parent?.TemplatedParent as Visual;
					return bar.GetRootBarControlVisualAncestor();
				}
			}
		}

		return null;
	}
	/// <summary>
	/// Returns the interaction focus behavior appropriate for a root popup.
	/// </summary>
	/// <param name="element">The element to evaluate.</param>
	/// <param name="behaviorSourceElement">The element containing the interaction focus behavior property.</param>
	/// <param name="behavior">The interaction focus behavior.</param>
	public static void GetRootPopupAnchorInvocationFocusBehavior(Control element, out Control behaviorSourceElement, out InvocationFocusBehavior behavior) {
		behaviorSourceElement = null;
		behavior = InvocationFocusBehavior.Default;

		// Locate the root templated parent of the element
		var rootTemplatedParent = GetRootTemplatedParent(element);
		if (rootTemplatedParent != null) {
			// Alias the behavior from the topmost parent up
			if (rootTemplatedParent is BarComboBoxDropDownButton dropDownButton)
				behaviorSourceElement = dropDownButton.Owner;
			else if (rootTemplatedParent is RibbonGalleryMoreButton moreButton)
				behaviorSourceElement = moreButton.Owner;
			else if (rootTemplatedParent is RibbonGalleryCollapsedButton collapsedButton) {
				// We use the extended popup, so it should actually never be shown
				if (collapsedButton.TemplatedParent != null)
					behaviorSourceElement = null;
			}
			else
				behaviorSourceElement = rootTemplatedParent;

			// Get the invocation focus behavior
			if (behaviorSourceElement != null)
				behavior = BarControlService.GetInvocationFocusBehavior(behaviorSourceElement);
		}
	}
	/// <summary>
	/// Gets the spacer extents needed around a child of a panel.
	/// </summary>
	/// <param name="childElement">The child <see cref="Control"/>.</param>
	/// <param name="beforeSpacerExtent">The before spacer extent.</param>
	/// <param name="afterSpacerExtent">The after spacer extent.</param>
	public static void GetSpacerExtentAroundChild(Control childElement, out double beforeSpacerExtent, out double afterSpacerExtent) {
		beforeSpacerExtent = 0;
		afterSpacerExtent = 0;

		// Check for spacing when in compact size
		if (childElement != null) {
			if (LayoutSettings.Instance.UserInterfaceDensity == UserInterfaceDensity.Narrow) {
				var panelSpacingSuggestion = BarControlService.GetPanelSpacingSuggestion(childElement);
				if ((panelSpacingSuggestion & PanelSpacingSuggestion.Before) == PanelSpacingSuggestion.Before)
					beforeSpacerExtent = 8;
				if ((panelSpacingSuggestion & PanelSpacingSuggestion.After) == PanelSpacingSuggestion.After)
					afterSpacerExtent = 8;
			}
		}
	}
	/// <summary>
	/// Transfers the value of a specified property to a control child of a specified object if the child is of a specific type.
	/// </summary>
	/// <typeparam name="T">The type child must be assignable to in order to apply the value.</typeparam>
	/// <param name="childObj">The child object to which a property value will be assigned.</param>
	/// <param name="property">The property to which the value will be assigned.</param>
	/// <param name="value">The value to assign to the property.</param>
	public static void TransferPropertyValueToControlChild<T>(this Control childObj, AvaloniaProperty property, object value) where T : Control {
		if ((childObj is T) && (property != null))
			childObj.SetValue(property, value);
	}
	/// <summary>
	/// Transfers the value of a specified property to the children of a specified items control if the child is of a specific type.
	/// </summary>
	/// <typeparam name="T">The type child must be assignable to in order to apply the value.</typeparam>
	/// <param name="itemsControl">The items control whose children will be updated.</param>
	/// <param name="property">The property to which the value will be assigned.</param>
	/// <param name="elementValueFunc">A function that will yield the value to assign.</param>
	public static void TransferPropertyValueToItemsControlChildren<T>(this ItemsControl itemsControl, AvaloniaProperty property, System.Func<T, object> elementValueFunc) where T : Control {
		if (itemsControl != null) {
			// Must iterate backwards due to how Items can be manipulated internally
			for (int index = (itemsControl.Items.Count - 1); index >= 0; index--) {
				if (itemsControl.ContainerFromIndex(index) is T element)
					element.SetValue(property, elementValueFunc(element));
			}
		}
	}
	/// <summary>
	/// Validates that a container (<see cref="MenuItem"/>) is not of a type that will not interact in a menu context.
	/// </summary>
	/// <param name="container">The container.</param>
	/// <exception cref="System.ArgumentException">If the container is not valid.</exception>
	public static void ValidateContainerForMenuContext(Control container) {
		var recommendedContainerType = (System.Type)null;

		// If header-only using templated data context...validate that instead
		var menuItem = container as MenuItem;
		if ((menuItem != null) && (menuItem.Header != null)) {
			if (menuItem.DataContext is Control templatedDataContext)
				container = templatedDataContext;
		}

		// Buttons
		if (container is BarButton || container is BarPopupButton)
			recommendedContainerType = typeof(BarMenuItem);

		// Combo boxes
		else if (container is BarComboBox)
			recommendedContainerType = typeof(BarMenuGallery);

		// Check recommended type
		if (recommendedContainerType != null)
			throw new System.ArgumentException($"The control '{container}' (type '{container.GetType().Name}') cannot be used within a menu context.  Please use the '{recommendedContainerType.Name}' control instead.");
	}
}
