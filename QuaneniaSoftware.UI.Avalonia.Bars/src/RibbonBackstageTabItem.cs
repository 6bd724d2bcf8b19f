using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a tab item that is hosted in a <see cref="RibbonBackstage"/> control.
/// </summary>
[PseudoClasses(":variant-small", ":variant-medium", ":variant-large")]
public partial class RibbonBackstageTabItem : TabItem, ISupportsCoerceKeyTipText,  ISupportsCoerceLabel
{
	/// <summary>
	/// Identifies the <see cref="HeaderAlignment"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
		RibbonBackstage.HeaderAlignmentProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="IconResolved"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> IconResolvedProperty =
		BarControlService.IconResolvedProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="Key"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty =
		BarControlService.KeyProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty =
		KeyTipService.KeyTipTextProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="Label"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty =
		BarControlService.LabelProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> LargeIconProperty =
		BarControlService.LargeIconProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty =
		BarControlService.SmallIconProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		BarControlService.TitleProperty.AddOwner<RibbonBackstageTabItem>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty =
		BarControlService.VariantSizeProperty.AddOwner<RibbonBackstageTabItem>();

	/// <inheritdoc/>
	static RibbonBackstageTabItem()
	{
		BarControlService.CanResolveIconsProperty.OverrideDefaultValue<RibbonBackstageTabItem>(true);
		VariantSizeProperty.OverrideDefaultValue<RibbonBackstageTabItem>(VariantSize.Medium);
		VariantSizeProperty.Changed.AddClassHandler<RibbonBackstageTabItem>((x, e) => x.OnVariantSizeChanged());

		ScreenTipService.ConfigureScreenTipProperties<RibbonBackstageTabItem>();
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonBackstageTabItem>((sender, e) => (sender as RibbonBackstageTabItem)?.OnKeyTipInvoked(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonBackstageTabItem>((sender, e) => (sender as RibbonBackstageTabItem)?.OnKeyTipOpening(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
	}
}
