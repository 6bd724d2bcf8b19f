using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using Avalonia;
using Avalonia.Input;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class BarControlService {
    #region AllowContextMenuProperty

    /// <summary>
    /// Identifies the AllowContextMenu attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.AllowContextMenuProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> AllowContextMenuProperty;

    #endregion // AllowContextMenuProperty

    #region CanCloneToRibbonQuickAccessToolBarProperty

    /// <summary>
    /// Identifies the CanCloneToRibbonQuickAccessToolBar attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.CanCloneToRibbonQuickAccessToolBarProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty;

    #endregion // CanCloneToRibbonQuickAccessToolBarProperty

    #region CanResolveIconsProperty

    /// <summary>
    /// Identifies the CanResolveIcons attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.CanResolveIconsProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> CanResolveIconsProperty;

    #endregion // CanResolveIconsProperty

    #region CloneToRibbonQuickAccessToolBarStrategyProperty

    /// <summary>
    /// Identifies the CloneToRibbonQuickAccessToolBarStrategy attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.CloneToRibbonQuickAccessToolBarStrategyProperty"/> attached property.</value>
    public static readonly AttachedProperty<CloneToRibbonQuickAccessToolBarStrategy> CloneToRibbonQuickAccessToolBarStrategyProperty;

    #endregion // CloneToRibbonQuickAccessToolBarStrategyProperty

    #region DefaultKeyProperty

    /// <summary>
    /// Identifies the DefaultKey attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.DefaultKeyProperty"/> attached property.</value>
    internal static readonly AttachedProperty<string?> DefaultKeyProperty;

    #endregion // DefaultKeyProperty

    #region HasExternalHeaderProperty

    /// <summary>
    /// Identifies the HasExternalHeader attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.HasExternalHeaderProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> HasExternalHeaderProperty;

    #endregion // HasExternalHeaderProperty

    #region HasLabelProperty

    /// <summary>
    /// Identifies the HasLabel attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.HasLabelProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> HasLabelProperty;

    #endregion // HasLabelProperty

    #region IconResolvedProperty

    /// <summary>
    /// Identifies the IconResolved attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IconResolvedProperty"/> attached property.</value>
    public static readonly AttachedProperty<object?> IconResolvedProperty;

    #endregion // IconResolvedProperty

    #region InputGestureProperty

    /// <summary>
    /// Identifies the InputGesture attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.InputGestureProperty"/> attached property.</value>
    public static readonly AttachedProperty<KeyGesture?> InputGestureProperty;

    #endregion // InputGestureProperty

    #region InvocationFocusBehaviorProperty

    /// <summary>
    /// Identifies the InvocationFocusBehavior attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.InvocationFocusBehaviorProperty"/> attached property.</value>
    public static readonly AttachedProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty;

    #endregion // InvocationFocusBehaviorProperty

    #region IsCheckedProperty

    /// <summary>
    /// Identifies the IsChecked attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsCheckedProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsCheckedProperty;

    #endregion // IsCheckedProperty

    #region IsInputGestureTextVisibleProperty

    /// <summary>
    /// Identifies the IsInputGestureTextVisible attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsInputGestureTextVisibleProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsInputGestureTextVisibleProperty;

    #endregion // IsInputGestureTextVisibleProperty

    #region IsInRibbonQuickAccessToolBarProperty

    /// <summary>
    /// Identifies the IsInRibbonQuickAccessToolBar attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsInRibbonQuickAccessToolBarProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsInRibbonQuickAccessToolBarProperty;

    #endregion // IsInRibbonQuickAccessToolBarProperty

    #region IsInWindowTitleBarProperty

    /// <summary>
    /// Identifies the IsInWindowTitleBar attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsInWindowTitleBarProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsInWindowTitleBarProperty;

    #endregion // IsInWindowTitleBarProperty

    #region IsLabelVisibleProperty

    /// <summary>
    /// Identifies the IsLabelVisible attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsLabelVisibleProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsLabelVisibleProperty;

    #endregion // IsLabelVisibleProperty

    #region IsMenuControlProperty

    /// <summary>
    /// Identifies the IsMenuControl attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsMenuControlProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsMenuControlProperty;

    #endregion // IsMenuControlProperty

    #region IsMenuItemHostProperty

    /// <summary>
    /// Identifies the IsMenuItemHost attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsMenuItemHostProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsMenuItemHostProperty;

    #endregion // IsMenuItemHostProperty

    #region IsOverflowMenuItemHostProperty

    /// <summary>
    /// Identifies the IsOverflowMenuItemHost attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsOverflowMenuItemHostProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsOverflowMenuItemHostProperty;

    #endregion // IsOverflowMenuItemHostProperty

    #region IsVerticalLayoutOrientationSupportedProperty

    /// <summary>
    /// Identifies the IsVerticalLayoutOrientationSupported attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.IsVerticalLayoutOrientationSupportedProperty"/> attached property.</value>
    public static readonly AttachedProperty<bool> IsVerticalLayoutOrientationSupportedProperty;

    #endregion // IsVerticalLayoutOrientationSupportedProperty

    #region ItemContainerTemplateSelectorProperty

    /// <summary>
    /// Identifies the ItemContainerTemplateSelector attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.ItemContainerTemplateSelectorProperty"/> attached property.</value>
    public static readonly AttachedProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty;

    #endregion // ItemContainerTemplateSelectorProperty

    #region ItemLayoutOrientationProperty

    /// <summary>
    /// Identifies the ItemLayoutOrientation attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.ItemLayoutOrientationProperty"/> attached property.</value>
    public static readonly AttachedProperty<Orientation> ItemLayoutOrientationProperty;

    #endregion // ItemLayoutOrientationProperty

    #region KeyProperty

    /// <summary>
    /// Identifies the Key attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.KeyProperty"/> attached property.</value>
    public static readonly AttachedProperty<string?> KeyProperty;

    #endregion // KeyProperty

    #region LabelProperty

    /// <summary>
    /// Identifies the Label attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.LabelProperty"/> attached property.</value>
    public static readonly AttachedProperty<string?> LabelProperty;

    #endregion // LabelProperty

    #region LargeIconProperty

    /// <summary>
    /// Identifies the LargeIcon attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.LargeIconProperty"/> attached property.</value>
    public static readonly AttachedProperty<object?> LargeIconProperty;

    #endregion // LargeIconProperty

    #region MediumIconProperty

    /// <summary>
    /// Identifies the MediumIcon attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.MediumIconProperty"/> attached property.</value>
    public static readonly AttachedProperty<object?> MediumIconProperty;

    #endregion // MediumIconProperty

    #region PanelSpacingSuggestionProperty

    /// <summary>
    /// Identifies the PanelSpacingSuggestion attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.PanelSpacingSuggestionProperty"/> attached property.</value>
    public static readonly AttachedProperty<PanelSpacingSuggestion> PanelSpacingSuggestionProperty;

    #endregion // PanelSpacingSuggestionProperty

    #region RootBarControlProperty

    /// <summary>
    /// Identifies the RootBarControl attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.RootBarControlProperty"/> attached property.</value>
    public static readonly AttachedProperty<IRootBarControl?> RootBarControlProperty;

    #endregion // RootBarControlProperty

    #region SmallIconProperty

    /// <summary>
    /// Identifies the SmallIcon attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.SmallIconProperty"/> attached property.</value>
    public static readonly AttachedProperty<object?> SmallIconProperty;

    #endregion // SmallIconProperty

    #region TitleProperty

    /// <summary>
    /// Identifies the Title attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.TitleProperty"/> attached property.</value>
    public static readonly AttachedProperty<string?> TitleProperty;

    #endregion // TitleProperty

    #region ToolBarItemCollapseBehaviorProperty

    /// <summary>
    /// Identifies the ToolBarItemCollapseBehavior attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.ToolBarItemCollapseBehaviorProperty"/> attached property.</value>
    public static readonly AttachedProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty;

    #endregion // ToolBarItemCollapseBehaviorProperty

    #region ToolBarItemVariantBehaviorProperty

    /// <summary>
    /// Identifies the ToolBarItemVariantBehavior attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.ToolBarItemVariantBehaviorProperty"/> attached property.</value>
    public static readonly AttachedProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty;

    #endregion // ToolBarItemVariantBehaviorProperty

    #region VariantSizeProperty

    /// <summary>
    /// Identifies the VariantSize attached property.
    /// </summary>
    /// <value>The identifier for the <see cref="BarControlService.VariantSizeProperty"/> attached property.</value>
    public static readonly AttachedProperty<VariantSize> VariantSizeProperty;

    #endregion // VariantSizeProperty
}
