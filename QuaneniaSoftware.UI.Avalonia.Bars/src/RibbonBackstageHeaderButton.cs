using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents the button that hosts an associated page of content in a <see cref="RibbonBackstage"/> control.
/// </summary>
[ToolboxItem(false)]
public partial class RibbonBackstageHeaderButton : Button,  ISupportsCoerceKeyTipText,  ISupportsCoerceLabel
{
	/// <summary>
	/// Identifies the <see cref="CanCloseBackstage"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseBackstageProperty =
			AvaloniaProperty.Register<RibbonBackstageHeaderButton, bool>(nameof(CanCloseBackstage), true, false, BindingMode.OneWay);
	/// <summary>
	/// Identifies the <see cref="HeaderAlignment"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
			RibbonBackstage.HeaderAlignmentProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="Key"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> KeyProperty =
			BarControlService.KeyProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> KeyTipTextProperty =
			KeyTipService.KeyTipTextProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="Label"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> LabelProperty =
		BarControlService.LabelProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty =
		BarControlService.SmallIconProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string> TitleProperty =
		BarControlService.TitleProperty.AddOwner<RibbonBackstageHeaderButton>();

	/// <inheritdoc/>
	static RibbonBackstageHeaderButton()
	{
		ScreenTipService.ConfigureScreenTipProperties<RibbonBackstageHeaderButton>();
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonBackstageHeaderButton>((sender, e) => (sender as RibbonBackstageHeaderButton)?.OnKeyTipInvoked(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonBackstageHeaderButton>((sender, e) => (sender as RibbonBackstageHeaderButton)?.OnKeyTipOpening(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
	}
}
