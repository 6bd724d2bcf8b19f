using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using Avalonia;
using Avalonia.Input;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class BarControlService {

    /// <summary>
    /// Sets whether the object is in a ribbon Quick Access Toolbar.
    /// </summary>
    /// <param name="b">The object being coerced.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    internal static void SetIsInRibbonQuickAccessToolBar(AvaloniaObject obj, bool value) {
        obj.SetValue(IsInRibbonQuickAccessToolBarProperty, value);
    }

    /// <summary>
    /// Sets the value of the PanelSpacingSuggestion attached property for a visual.
    /// </summary>
    /// <param name="obj">The visual to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetPanelSpacingSuggestion(AvaloniaObject obj, PanelSpacingSuggestion value) {
        obj.SetValue(PanelSpacingSuggestionProperty, value);
    }

    /// <summary>
    /// Sets the value of the ItemLayoutOrientation attached property for a visual.
    /// </summary>
    /// <param name="obj">The visual to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetItemLayoutOrientation(AvaloniaObject obj, Orientation value) {
        obj.SetValue(ItemLayoutOrientationProperty, value);
    }

    #region Attached property setters

    /// <summary>
    /// Sets the value of the <c>CanCloneToRibbonQuickAccessToolBar</c> attached property: whether the element can be cloned to the ribbon quick access toolbar.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetCanCloneToRibbonQuickAccessToolBar(AvaloniaObject obj, bool value) {
        obj.SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>CanResolveIcons</c> attached property: whether the element resolves its icon for its variant size.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetCanResolveIcons(AvaloniaObject obj, bool value) {
        obj.SetValue(CanResolveIconsProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>CloneToRibbonQuickAccessToolBarStrategy</c> attached property: how the element is cloned to the ribbon quick access toolbar.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetCloneToRibbonQuickAccessToolBarStrategy(AvaloniaObject obj, CloneToRibbonQuickAccessToolBarStrategy value) {
        obj.SetValue(CloneToRibbonQuickAccessToolBarStrategyProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>HasExternalHeader</c> attached property: whether the element shows its header outside of itself.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetHasExternalHeader(AvaloniaObject obj, bool value) {
        obj.SetValue(HasExternalHeaderProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>InputGesture</c> attached property: the input gesture shown for the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetInputGesture(AvaloniaObject obj, KeyGesture? value) {
        obj.SetValue(InputGestureProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>InvocationFocusBehavior</c> attached property: where the focus goes after the element is invoked.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetInvocationFocusBehavior(AvaloniaObject obj, InvocationFocusBehavior value) {
        obj.SetValue(InvocationFocusBehaviorProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsChecked</c> attached property: whether the element is checked.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsChecked(AvaloniaObject obj, bool value) {
        obj.SetValue(IsCheckedProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsInputGestureTextVisible</c> attached property: whether the input gesture text of the element is shown.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsInputGestureTextVisible(AvaloniaObject obj, bool value) {
        obj.SetValue(IsInputGestureTextVisibleProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsInWindowTitleBar</c> attached property: whether the element is in a window title bar.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsInWindowTitleBar(AvaloniaObject obj, bool value) {
        obj.SetValue(IsInWindowTitleBarProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsLabelVisible</c> attached property: whether the label of the element is shown.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsLabelVisible(AvaloniaObject obj, bool value) {
        obj.SetValue(IsLabelVisibleProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsMenuControl</c> attached property: whether the element is a menu control.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsMenuControl(AvaloniaObject obj, bool value) {
        obj.SetValue(IsMenuControlProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsMenuItemHost</c> attached property: whether the element hosts menu items.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsMenuItemHost(AvaloniaObject obj, bool value) {
        obj.SetValue(IsMenuItemHostProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsOverflowMenuItemHost</c> attached property: whether the element hosts overflow menu items.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsOverflowMenuItemHost(AvaloniaObject obj, bool value) {
        obj.SetValue(IsOverflowMenuItemHostProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>IsVerticalLayoutOrientationSupported</c> attached property: whether the element supports a vertical layout orientation.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetIsVerticalLayoutOrientationSupported(AvaloniaObject obj, bool value) {
        obj.SetValue(IsVerticalLayoutOrientationSupportedProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>ItemContainerTemplateSelector</c> attached property: the selector of the item container templates.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetItemContainerTemplateSelector(AvaloniaObject obj, IItemContainerTemplateSelector? value) {
        obj.SetValue(ItemContainerTemplateSelectorProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>Key</c> attached property: the key that identifies the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetKey(AvaloniaObject obj, string? value) {
        obj.SetValue(KeyProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>Label</c> attached property: the label of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetLabel(AvaloniaObject obj, string? value) {
        obj.SetValue(LabelProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>LargeIcon</c> attached property: the large icon of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetLargeIcon(AvaloniaObject obj, object? value) {
        obj.SetValue(LargeIconProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>MediumIcon</c> attached property: the medium icon of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetMediumIcon(AvaloniaObject obj, object? value) {
        obj.SetValue(MediumIconProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>RootBarControl</c> attached property: the root bar control of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetRootBarControl(AvaloniaObject obj, IRootBarControl? value) {
        obj.SetValue(RootBarControlProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>SmallIcon</c> attached property: the small icon of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetSmallIcon(AvaloniaObject obj, object? value) {
        obj.SetValue(SmallIconProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>Title</c> attached property: the title of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetTitle(AvaloniaObject obj, string? value) {
        obj.SetValue(TitleProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>ToolBarItemCollapseBehavior</c> attached property: the collapse behavior of the element on a toolbar.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetToolBarItemCollapseBehavior(AvaloniaObject obj, ItemCollapseBehavior value) {
        obj.SetValue(ToolBarItemCollapseBehaviorProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>ToolBarItemVariantBehavior</c> attached property: the variant behavior of the element on a toolbar.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetToolBarItemVariantBehavior(AvaloniaObject obj, ItemVariantBehavior value) {
        obj.SetValue(ToolBarItemVariantBehaviorProperty, value);
    }

    /// <summary>
    /// Sets the value of the <c>VariantSize</c> attached property: the variant size of the element.
    /// </summary>
    /// <param name="obj">The object to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetVariantSize(AvaloniaObject obj, VariantSize value) {
        obj.SetValue(VariantSizeProperty, value);
    }

    #endregion
}
