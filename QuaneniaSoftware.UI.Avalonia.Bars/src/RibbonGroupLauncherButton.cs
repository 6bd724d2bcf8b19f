namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.Properties.Bars;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Interactivity;
using global::Avalonia.Input;

/// <summary>
/// Represents the button that opens a dialog box when the bottom-right corner of a ribbon group is pressed.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public partial class RibbonGroupLauncherButton : global::Avalonia.Controls.Button, global::QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.ISupportsCoerceKeyTipText, 
    QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.ISupportsCoerceLabel, IVariantSizeItem
{
    /// <summary>
    /// Identifies the <see cref="Key"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string?> KeyProperty;

    /// <summary>
    /// Identifies the <see cref="KeyTipText"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string?> KeyTipTextProperty;

    /// <summary>
    /// Identifies the <see cref="Label"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string?> LabelProperty;

    /// <summary>
    /// Identifies the <see cref="ScreenTipFooter"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object?> ScreenTipFooterProperty;

    /// <summary>
    /// Identifies the <see cref="ScreenTipHeader"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object?> ScreenTipHeaderProperty;

    /// <summary>
    /// Identifies the <see cref="SmallIcon"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<object?> SmallIconProperty;

    /// <summary>
    /// Identifies the <see cref="Title"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<string?> TitleProperty;

    static RibbonGroupLauncherButton()
    {
        RibbonGroupLauncherButton.KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<string>?)null);
        RibbonGroupLauncherButton.KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<string>?)null);
        RibbonGroupLauncherButton.LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<string>?)null);
        RibbonGroupLauncherButton.ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<object>?)null);
        RibbonGroupLauncherButton.ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<object>?)null);
        RibbonGroupLauncherButton.SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<object>?)null);
        RibbonGroupLauncherButton.TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonGroupLauncherButton>((StyledPropertyMetadata<string>?)null);
        ScreenTipService.ConfigureScreenTipProperties<RibbonGroupLauncherButton>();
        KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonGroupLauncherButton>(delegate (RibbonGroupLauncherButton sender, KeyTipInvokedEventArgs b)
        {
            if (!(sender is RibbonGroupLauncherButton ribbonGroupLauncherButton))
            {
                return;
            }
            ribbonGroupLauncherButton.OnKeyTipInvoked(b);
        }, RoutingStrategies.Bubble | RoutingStrategies.Direct);
        InputElement.PointerPressedEvent.AddClassHandler<RibbonGroupLauncherButton>(delegate (RibbonGroupLauncherButton sender, PointerPressedEventArgs b)
        {
            RibbonGroupLauncherButton ribbonGroupLauncherButton;
            if (BarsFocusManager.CanBlockFocusOnClick<RibbonGroupLauncherButton>(sender, b, out ribbonGroupLauncherButton))
            {
                b.Handled = true;
                ribbonGroupLauncherButton.OnPointerPressed(b);
            }
        }, RoutingStrategies.Tunnel, false);
    }

    /// <summary>
    /// Sets the size variant to be applied to the item.
    /// </summary>
    /// <value>
    /// The size variant to be applied to the item.
    /// </value>
    VariantSize IVariantSizeItem.VariantSize
    {
        set
        {
        }
    }
}
