/*
 * Sets up the styled properties, coercion rules and class-level handlers of a ribbon group control
 * whose template declares a collapsed button, an expanded control, inline and popup content hosts
 * and a launcher button presenter. Several properties are added from Ribbon, BarControlService or
 * ThemeProperties through AddOwner, so the group shares one property identity with those owners.
 * The rest are registered here as not inherited and bound one-way by default. Changes to overflow
 * target, launcher button, launcher content, layout mode, variant size and the item container
 * template selector are forwarded to instance methods, and key tip events go to per-instance
 * handlers. Coercion ties visibility and animation to VariantSize and LayoutMode and derives the
 * collapsed button's key tip text.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.Properties.Bars;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using System;

/// <summary>
/// Represents a group of controls within a ribbon tab or contextual ribbon tab group.
/// </summary>
[PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
[System.ComponentModel.ToolboxItem(false)]
[TemplatePart("PART_CollapsedButton", typeof(RibbonGroupCollapsedButton))]
[TemplatePart("PART_ExpandedControl", typeof(global::Avalonia.Controls.Control))]
[TemplatePart("PART_InlineContentHost", typeof(Decorator))]
[TemplatePart("PART_LauncherButtonPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_PopupContentHost", typeof(global::Avalonia.Controls.Decorator))]
[PseudoClasses(":variant-collapsed", ":variant-small", ":variant-medium", ":variant-large")]

public partial class RibbonGroup : global::Avalonia.Controls.ItemsControl, IVariantSizeItem, QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.ISupportsCoerceLabel
{
    
    /// <summary>
    /// Identifies the <see cref="CanAutoCollapse"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<bool> CanAutoCollapseProperty;

    /// <summary>
    /// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty;

    /// <summary>
    /// Identifies the <see cref="ChildOverflowTarget"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<RibbonGroupChildOverflowTarget> ChildOverflowTargetProperty;

    /// <summary>
    /// Identifies the <see cref="CollapsedButtonKeyTipText"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string> CollapsedButtonKeyTipTextProperty;

    /// <summary>
    /// Identifies the <see cref="CollapsedButtonToolTip"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object> CollapsedButtonToolTipProperty;

    /// <summary>
    /// Identifies the <see cref="GroupLabelMode"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<RibbonGroupLabelMode> GroupLabelModeProperty;

    /// <summary>
    /// Identifies the <see cref="IsAnimationEnabled"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<bool> IsAnimationEnabledProperty;

    /// <summary>
    /// Identifies the <see cref="IsOverflowButtonVisible"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<bool> IsOverflowButtonVisibleProperty;

    /// <summary>
    /// Identifies the <see cref="IsPopupOpen"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<bool> IsPopupOpenProperty;

    /// <summary>
    /// Identifies the <see cref="IsPopupPresenterAnimationEnabled"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<bool> IsPopupPresenterAnimationEnabledProperty;

    /// <summary>
    /// Identifies the <see cref="Key"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string> KeyProperty;

    /// <summary>
    /// Identifies the <see cref="Label"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string> LabelProperty;

    /// <summary>
    /// Identifies the <see cref="LargeIcon"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object> LargeIconProperty;

    /// <summary>
    /// Identifies the <see cref="LauncherButton"/> property.
    /// </summary>
    internal static readonly global::Avalonia.StyledProperty<RibbonGroupLauncherButton> LauncherButtonProperty;

    /// <summary>
    /// Identifies the <see cref="LauncherButtonContent"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object?> LauncherButtonContentProperty;

    /// <summary>
    /// Identifies the <see cref="LayoutMode"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<RibbonLayoutMode> LayoutModeProperty;

    /// <summary>
    /// Identifies the <see cref="OverflowButtonToolTip"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object?> OverflowButtonToolTipProperty;

    /// <summary>
    /// Identifies the <see cref="SeparatorBrush"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<global::Avalonia.Media.IBrush?> SeparatorBrushProperty;

    /// <summary>
    /// Identifies the <see cref="SmallIcon"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object> SmallIconProperty;

    /// <summary>
    /// Identifies the <see cref="Title"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string> TitleProperty;

    /// <summary>
    /// Identifies the <see cref="VariantSize"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<VariantSize> VariantSizeProperty;

    /// <summary>
    /// Property fields are assigned before the handler registrations below, because those
    /// registrations read each field's Changed observable; moving a registration above its field's
    /// assignment would read a null field.
    /// </summary>
    static RibbonGroup()
    {
        // Defaults to true; the arguments after the default mean not inherited, one-way default
        // binding, no validation, no coercion and no data validation.
        CanAutoCollapseProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, bool>("CanAutoCollapse", true, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<bool, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, bool, bool>)null, false);
        // Shares the BarControlService property but gives this owner its own default of true.
        CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<RibbonGroup>(new global::Avalonia.StyledPropertyMetadata<bool>((global::Avalonia.Data.Optional<bool>)true, global::Avalonia.Data.BindingMode.Default, (System.Func<global::Avalonia.AvaloniaObject, bool, bool>)null, false));
        // Defaults to Tab; every change is forwarded to OnChildOverflowTargetPropertyChanged by
        // the class handler below.
        ChildOverflowTargetProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, RibbonGroupChildOverflowTarget>("ChildOverflowTarget", RibbonGroupChildOverflowTarget.Tab, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<RibbonGroupChildOverflowTarget, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, RibbonGroupChildOverflowTarget, RibbonGroupChildOverflowTarget>)null, false);
        // Default is null and every value passes through CoerceCollapsedButtonKeyTipText, which is
        // also re-run whenever Label changes.
        CollapsedButtonKeyTipTextProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, string>("CollapsedButtonKeyTipText", (string)null!, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<string, bool>)null, new System.Func<global::Avalonia.AvaloniaObject, string, string>(CoerceCollapsedButtonKeyTipText), false);
        CollapsedButtonToolTipProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, object>("CollapsedButtonToolTip", (object)null, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<object, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, object, object>)null, false);
        // Null metadata adds this owner without overriding anything, so the Ribbon registration's
        // metadata applies.
        GroupLabelModeProperty = Ribbon.GroupLabelModeProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<RibbonGroupLabelMode>)null);
        // Shares the theme property with a default of true and adds CoerceIsAnimationEnabled,
        // which also writes IsPopupPresenterAnimationEnabled as a side effect.
        IsAnimationEnabledProperty = QuaneniaSoftware.UI.Avalonia.Themes.ThemeProperties.IsAnimationEnabledProperty.AddOwner<RibbonGroup>(new global::Avalonia.StyledPropertyMetadata<bool>((global::Avalonia.Data.Optional<bool>)true, global::Avalonia.Data.BindingMode.Default, new System.Func<global::Avalonia.AvaloniaObject, bool, bool>(CoerceIsAnimationEnabled), false));
        IsOverflowButtonVisibleProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, bool>("IsOverflowButtonVisible", false, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<bool, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, bool, bool>)null, false);
        IsPopupOpenProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, bool>("IsPopupOpen", false, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<bool, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, bool, bool>)null, false);
        // Defaults to true, but CoerceIsAnimationEnabled overwrites it each time
        // IsAnimationEnabled is coerced on a group.
        IsPopupPresenterAnimationEnabledProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, bool>("IsPopupPresenterAnimationEnabled", true, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<bool, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, bool, bool>)null, false);
        // Key, Label, LargeIcon, SmallIcon and Title all share BarControlService properties with
        // null metadata, so their registrations there stay in force.
        KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<string>)null);
        LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<string>)null);
        LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<object>)null);
        // Internal and null by default; changes reach OnLauncherButtonPropertyChanged with the
        // event args, which carry both the old and the new button.
        LauncherButtonProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, RibbonGroupLauncherButton>("LauncherButton", (RibbonGroupLauncherButton)null!, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<RibbonGroupLauncherButton, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, RibbonGroupLauncherButton, RibbonGroupLauncherButton>)null, false);
        // Changing the content calls UpdateLauncherButton, as does a change of the item container
        // template selector.
        LauncherButtonContentProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, object>("LauncherButtonContent", (object)null, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<object, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, object, object>)null, false);
        // A change reaches OnLayoutModePropertyChanged, and the value is also read by
        // CoerceIsVisible.
        LayoutModeProperty = Ribbon.LayoutModeProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<RibbonLayoutMode>)null);
        // The default is a localized string read from the SR resources once, when this static
        // constructor runs, so every group starts with that same text until the property is set.
        OverflowButtonToolTipProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, object>("OverflowButtonToolTip", (object)QuaneniaSoftware.Properties.Bars.SR.GetString(QuaneniaSoftware.Properties.Bars.SRName.UIRibbonGroupOverflowButtonText, Array.Empty<object>()), false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<object, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, object, object>)null, false);
        SeparatorBrushProperty = global::Avalonia.AvaloniaProperty.Register<RibbonGroup, global::Avalonia.Media.IBrush>("SeparatorBrush", (global::Avalonia.Media.IBrush)null!, false, global::Avalonia.Data.BindingMode.OneWay, (System.Func<global::Avalonia.Media.IBrush, bool>)null, (System.Func<global::Avalonia.AvaloniaObject, global::Avalonia.Media.IBrush, global::Avalonia.Media.IBrush>)null, false);
        SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<object>)null);
        TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonGroup>((global::Avalonia.StyledPropertyMetadata<string>)null);
        // Overrides the shared default to Large for this owner, so a group starts at the Large
        // variant until VariantSize is set.
        VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<RibbonGroup>(new global::Avalonia.StyledPropertyMetadata<VariantSize>((global::Avalonia.Data.Optional<VariantSize>)QuaneniaSoftware.UI.Avalonia.Controls.Bars.VariantSize.Large, global::Avalonia.Data.BindingMode.Default, (System.Func<global::Avalonia.AvaloniaObject, VariantSize, VariantSize>)null, false));
        // Marks SeparatorBrush as render-affecting, so setting a new brush invalidates the visual
        // and causes a redraw.
        global::Avalonia.Visual.AffectsRender<RibbonGroup>(new global::Avalonia.AvaloniaProperty[]
        {
            SeparatorBrushProperty
        });
        global::Avalonia.StyledProperty<bool> isVisibleProperty = global::Avalonia.Visual.IsVisibleProperty;
        Func<global::Avalonia.AvaloniaObject, bool, bool> coerceIsVisible = new Func<global::Avalonia.AvaloniaObject, bool, bool>(CoerceIsVisible);
        // The default Optional carries no value, so IsVisible keeps its existing default; the
        // override only adds CoerceIsVisible for RibbonGroup instances.
        isVisibleProperty.OverrideMetadata<RibbonGroup>(new global::Avalonia.StyledPropertyMetadata<bool>(default(global::Avalonia.Data.Optional<bool>), global::Avalonia.Data.BindingMode.Default, coerceIsVisible, false));
        // Each class handler fires for changes on any RibbonGroup and forwards to an instance
        // method, where the per-instance work happens.
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(ChildOverflowTargetProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.OnChildOverflowTargetPropertyChanged();
        });
        // Re-runs the CollapsedButtonKeyTipText coercion on each Label change; without it, the
        // coerced key tip would only be recomputed when that property itself is set.
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(LabelProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            ((global::Avalonia.AvaloniaObject)x).CoerceValue((global::Avalonia.AvaloniaProperty)RibbonGroup.CollapsedButtonKeyTipTextProperty);
        });
        // The args are passed on so the handler can tell the outgoing button from the incoming
        // one.
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(LauncherButtonProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.OnLauncherButtonPropertyChanged(e);
        });
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(LauncherButtonContentProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.UpdateLauncherButton();
        });
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(LayoutModeProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.OnLayoutModePropertyChanged();
        });
        // The args are passed on, giving the handler both the old and the new size.
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(VariantSizeProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.OnVariantSizePropertyChanged(e);
        });
        // The selector is a BarControlService property, but this handler is registered for
        // RibbonGroup, so it fires when the selector changes on a group.
        global::Avalonia.AvaloniaObjectExtensions.AddClassHandler<RibbonGroup>(BarControlService.ItemContainerTemplateSelectorProperty.Changed, delegate(RibbonGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.UpdateLauncherButton();
        });
        // Handles the event whether it is raised on the group itself or bubbles up from
        // descendants; because handledEventsToo is false, events already marked handled are
        // skipped.
        KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonGroup>(delegate(RibbonGroup sender, KeyTipInvokedEventArgs b)
            {
                RibbonGroup ribbonGroup = sender as RibbonGroup;
                if (ribbonGroup != null)
                {
                    ribbonGroup.OnKeyTipInvoked(b);
                }
            }, global::Avalonia.Interactivity.RoutingStrategies.Direct | global::Avalonia.Interactivity.RoutingStrategies.Bubble, false);
        // Same routing and handled-event filter as above, for the event raised before key tips
        // open.
        KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonGroup>(delegate(RibbonGroup sender, KeyTipOpeningEventArgs b)
            {
                RibbonGroup ribbonGroup = sender as RibbonGroup;
                if (ribbonGroup != null)
                {
                    ribbonGroup.OnKeyTipOpening(b);
                }
            }, global::Avalonia.Interactivity.RoutingStrategies.Direct | global::Avalonia.Interactivity.RoutingStrategies.Bubble, false);
    }

    /// <summary>
    /// KeyTipService decides the base text first. When it reports a coerced value that is
    /// non-empty, the result gets a "Z" prefix, so a coerced "G" becomes "ZG". A null or empty
    /// coerced value is returned unchanged, and when the service makes no coercion, the raw value b
    /// is kept.
    /// </summary>
    private static string CoerceCollapsedButtonKeyTipText(global::Avalonia.AvaloniaObject obj, string b)
    {
        string val;
        if (KeyTipService.TryCoerceKeyTipTextPropertyValue(obj, b, false, out val))
        {
            if (val != null)
            {
                string text = val;
                if (!string.IsNullOrEmpty(text))
                {
                    return "Z" + text;
                }
            }
            // Reached only for a null or empty coerced value, which passes through without the
            // prefix.
            return val;
        }
        // The service declined to coerce, so the value as set stands.
        return b;
    }

    /// <summary>
    /// Runs each time IsAnimationEnabled is set or re-coerced on an object that owns the shared
    /// property.
    /// </summary>
    private static bool CoerceIsAnimationEnabled(global::Avalonia.AvaloniaObject obj, bool value)
    {
        RibbonGroup ribbonGroup = obj as RibbonGroup;
        if ((object)ribbonGroup != null)
        {
            // Copies the requested value into IsPopupPresenterAnimationEnabled before any
            // override. The popup presenter therefore follows the request even when the group's
            // own animation is forced off; for example, true with VariantSize Collapsed gives true
            // for the popup and false for the group.
            ribbonGroup.IsPopupPresenterAnimationEnabled = !false.Equals(value);
            // A group at the Collapsed variant never has its own animation enabled.
            if (ribbonGroup.VariantSize == VariantSize.Collapsed)
            {
                return false;
            }
            return value;
        }
        // Objects that are not RibbonGroup keep the value unchanged.
        return value;
    }

    /// <summary>
    /// Forces the group hidden only when LayoutMode is Simplified and VariantSize is Collapsed. For
    /// example, IsVisible set to true with Simplified and Collapsed yields false, while Classic
    /// with Collapsed, or Simplified with Large, keeps the value that was set.
    /// </summary>
    private static bool CoerceIsVisible(global::Avalonia.AvaloniaObject obj, bool value)
    {
        RibbonGroup ribbonGroup = obj as RibbonGroup;
        if ((object)ribbonGroup != null && ribbonGroup.LayoutMode == RibbonLayoutMode.Simplified && ribbonGroup.VariantSize == VariantSize.Collapsed)
        {
            return false;
        }
        return value;
    }
}
