using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Images;
using Avalonia;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class BarControlService {
    #region Generators

    /// <summary>
    /// Gets a label generator.
    /// </summary>
    /// <value>An <see cref="ILabelGenerator"/> implementation.</value>
    public static ILabelGenerator LabelGenerator => labelGenerator ??= new LabelGenerator();

    /// <summary>
    /// Gets a KeyTip text generator.
    /// </summary>
    /// <value>An <see cref="IKeyTipTextGenerator"/> implementation.</value>
    public static IKeyTipTextGenerator KeyTipTextGenerator => keyTipTextGenerator ??= new KeyTipTextGenerator();

    #endregion

    /// <summary>
    /// Gets an input gesture display string provider.
    /// </summary>
    /// <value>An <see cref="IInputGestureDisplayStringProvider"/> implementation.</value>
    public IInputGestureDisplayStringProvider InputGestureDisplayStringProvider => inputGestureDisplayStringProvider ??= new InputGestureDisplayStringProvider();

    #region InputGestureProperty

    /// <summary>
    /// Returns the value of the InputGesture property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static KeyGesture? GetInputGesture(AvaloniaObject obj) {
        return obj.GetValue(InputGestureProperty);
    }

    #endregion

    #region InvocationFocusBehaviorProperty

    /// <summary>
    /// Returns the value of the InvocationFocusBehavior property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static InvocationFocusBehavior GetInvocationFocusBehavior(AvaloniaObject obj) {
        return obj.GetValue(InvocationFocusBehaviorProperty);
    }

    #endregion

    #region IsInputGestureTextVisibleProperty

    /// <summary>
    /// Returns whether input gesture text is visible.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static bool GetIsInputGestureTextVisible(AvaloniaObject obj) {
        return obj.GetValue(IsInputGestureTextVisibleProperty);
    }

    #endregion

    #region IsInRibbonQuickAccessToolBarProperty

    /// <summary>
    /// Returns whether the object is in a ribbon Quick Access Toolbar.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static bool GetIsInRibbonQuickAccessToolBar(AvaloniaObject obj) {
        return obj.GetValue(IsInRibbonQuickAccessToolBarProperty);
    }

    #endregion

    #region IsLabelVisibleProperty

    /// <summary>
    /// Returns whether the label is visible.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static bool GetIsLabelVisible(AvaloniaObject obj) {
        return obj.GetValue(IsLabelVisibleProperty);
    }

    #endregion

    #region IsMenuControlProperty

    /// <summary>
    /// Returns whether the object is a menu control.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static bool GetIsMenuControl(AvaloniaObject obj) {
        return obj.GetValue(IsMenuControlProperty);
    }

    #endregion

    #region IsVerticalLayoutOrientationSupportedProperty

    /// <summary>
    /// Returns whether a bar item supported a vertical orientation.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static bool GetIsVerticalLayoutOrientationSupported(AvaloniaObject obj) {
        return obj.GetValue(IsVerticalLayoutOrientationSupportedProperty);
    }

    #endregion

    #region ItemContainerTemplateSelectorProperty

    /// <summary>
    /// Returns the value of the ItemContainerTemplateSelector property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static IItemContainerTemplateSelector? GetItemContainerTemplateSelector(AvaloniaObject obj) {
        return obj.GetValue(ItemContainerTemplateSelectorProperty);
    }

    #endregion

    #region ItemLayoutOrientationProperty

    /// <summary>
    /// Returns the value of the ItemLayoutOrientation property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static Orientation GetItemLayoutOrientation(AvaloniaObject obj) {
        return obj.GetValue(ItemLayoutOrientationProperty);
    }

    #endregion

    #region KeyProperty

    /// <summary>
    /// Returns the value of the Key property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static string? GetKey(AvaloniaObject obj) {
        return obj.GetValue(KeyProperty);
    }

    #endregion

    #region LabelProperty

    /// <summary>
    /// Returns the value of the Label property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static string? GetLabel(AvaloniaObject obj) {
        return obj.GetValue(LabelProperty);
    }

    #endregion

    #region LargeIconProperty

    /// <summary>
    /// Returns the value of the LargeIcon property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static object? GetLargeIcon(AvaloniaObject obj) {
        return obj.GetValue(LargeIconProperty);
    }

    #endregion

    #region MediumIconProperty

    /// <summary>
    /// Returns the value of the MediumIcon property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static object? GetMediumIcon(AvaloniaObject obj) {
        return obj.GetValue(MediumIconProperty);
    }

    #endregion

    #region PanelSpacingSuggestionProperty

    /// <summary>
    /// Returns the value of the PanelSpacingSuggestion property.
    /// </summary>
    /// <param name="obj">The object.</param>
    public static PanelSpacingSuggestion GetPanelSpacingSuggestion(AvaloniaObject obj) {
        return obj.GetValue(PanelSpacingSuggestionProperty);
    }

    #endregion

    #region RootBarControlProperty

    /// <summary>
    /// Returns the value of the RootBarControl property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static IRootBarControl? GetRootBarControl(AvaloniaObject obj) {
        return obj.GetValue(RootBarControlProperty);
    }

    #endregion

    #region SmallIconProperty

    /// <summary>
    /// Returns the value of the SmallIcon property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static object? GetSmallIcon(AvaloniaObject obj) {
        return obj.GetValue(SmallIconProperty);
    }

    #endregion

    #region VariantSizeProperty

    /// <summary>
    /// Returns the value of the VariantSize property.
    /// </summary>
    /// <param name="obj">The object being coerced.</param>
    public static VariantSize GetVariantSize(AvaloniaObject obj) {
        return obj.GetValue(VariantSizeProperty);
    }

    #endregion

    #region Attached property getters

    /// <summary>
    /// Returns the value of the <c>AllowContextMenu</c> attached property: whether the element allows a context menu.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetAllowContextMenu(AvaloniaObject obj) {
        return obj.GetValue(AllowContextMenuProperty);
    }

    /// <summary>
    /// Returns the value of the <c>CanCloneToRibbonQuickAccessToolBar</c> attached property: whether the element can be cloned to the ribbon quick access toolbar.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetCanCloneToRibbonQuickAccessToolBar(AvaloniaObject obj) {
        return obj.GetValue(CanCloneToRibbonQuickAccessToolBarProperty);
    }

    /// <summary>
    /// Returns the value of the <c>CloneToRibbonQuickAccessToolBarStrategy</c> attached property: how the element is cloned to the ribbon quick access toolbar.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static CloneToRibbonQuickAccessToolBarStrategy GetCloneToRibbonQuickAccessToolBarStrategy(AvaloniaObject obj) {
        return obj.GetValue(CloneToRibbonQuickAccessToolBarStrategyProperty);
    }

    /// <summary>
    /// Returns the value of the <c>HasExternalHeader</c> attached property: whether the element shows its header outside of itself.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetHasExternalHeader(AvaloniaObject obj) {
        return obj.GetValue(HasExternalHeaderProperty);
    }

    /// <summary>
    /// Returns the value of the <c>IconResolved</c> attached property: the icon resolved for the variant size of the element.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static object? GetIconResolved(AvaloniaObject obj) {
        return obj.GetValue(IconResolvedProperty);
    }

    /// <summary>
    /// Returns the value of the <c>IsChecked</c> attached property: whether the element is checked.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetIsChecked(AvaloniaObject obj) {
        return obj.GetValue(IsCheckedProperty);
    }

    /// <summary>
    /// Returns the value of the <c>IsInWindowTitleBar</c> attached property: whether the element is in a window title bar.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetIsInWindowTitleBar(AvaloniaObject obj) {
        return obj.GetValue(IsInWindowTitleBarProperty);
    }

    /// <summary>
    /// Returns the value of the <c>IsMenuItemHost</c> attached property: whether the element hosts menu items.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetIsMenuItemHost(AvaloniaObject obj) {
        return obj.GetValue(IsMenuItemHostProperty);
    }

    /// <summary>
    /// Returns the value of the <c>IsOverflowMenuItemHost</c> attached property: whether the element hosts overflow menu items.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static bool GetIsOverflowMenuItemHost(AvaloniaObject obj) {
        return obj.GetValue(IsOverflowMenuItemHostProperty);
    }

    /// <summary>
    /// Returns the value of the <c>Title</c> attached property: the title of the element.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static string? GetTitle(AvaloniaObject obj) {
        return obj.GetValue(TitleProperty);
    }

    /// <summary>
    /// Returns the value of the <c>ToolBarItemCollapseBehavior</c> attached property: the collapse behavior of the element on a toolbar.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static ItemCollapseBehavior GetToolBarItemCollapseBehavior(AvaloniaObject obj) {
        return obj.GetValue(ToolBarItemCollapseBehaviorProperty);
    }

    /// <summary>
    /// Returns the value of the <c>ToolBarItemVariantBehavior</c> attached property: the variant behavior of the element on a toolbar.
    /// </summary>
    /// <param name="obj">The object from which the attached property is read.</param>
    /// <returns>The value of the property.</returns>
    public static ItemVariantBehavior GetToolBarItemVariantBehavior(AvaloniaObject obj) {
        return obj.GetValue(ToolBarItemVariantBehaviorProperty);
    }

    #endregion
}
