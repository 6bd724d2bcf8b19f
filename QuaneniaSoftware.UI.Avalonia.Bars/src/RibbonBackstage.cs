using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a backstage control.
/// </summary>
[TemplatePart(Name = "PART_SelectedContentHost", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_CloseButton", Type = typeof(RibbonBackstageCloseButton))]
public partial class RibbonBackstage : TabControl, ICustomKeyboardNavigation
{
	/// <summary>
	/// Identifies the <see cref="CanClose"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloseProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(nameof(CanClose), true, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="CanSelectFirstTabOnOpen"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanSelectFirstTabOnOpenProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(nameof(CanSelectFirstTabOnOpen), true, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="HeaderAlignment"/> attached dependency property.
	/// </summary>
	public static readonly AttachedProperty<RibbonBackstageHeaderAlignment> HeaderAlignmentProperty =
		AvaloniaProperty.RegisterAttached<Visual, RibbonBackstageHeaderAlignment>(nameof(HeaderAlignment), typeof(RibbonBackstage), RibbonBackstageHeaderAlignment.Top, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="HeaderBackground"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> HeaderBackgroundProperty =
		AvaloniaProperty.Register<RibbonBackstage, IBrush?>(nameof(HeaderBackground), null, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsCloseButtonVisible"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCloseButtonVisibleProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(nameof(IsCloseButtonVisible), false, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="IsOpen"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsOpenProperty =
		AvaloniaProperty.Register<RibbonBackstage, bool>(nameof(IsOpen), false, false, BindingMode.TwoWay);

	/// <summary>
	/// Identifies the <see cref="MaxHeaderWidth"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> MaxHeaderWidthProperty =
		AvaloniaProperty.Register<RibbonBackstage, double>(nameof(MaxHeaderWidth), 180, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="MinHeaderWidth"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> MinHeaderWidthProperty =
		AvaloniaProperty.Register<RibbonBackstage, double>(nameof(MinHeaderWidth), 140, false, BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="Ribbon"/> dependency property.
	/// </summary>
	public static readonly DirectProperty<RibbonBackstage, Ribbon?> RibbonProperty =
		AvaloniaProperty.RegisterDirect<RibbonBackstage, Ribbon?>(nameof(Ribbon), x => x.Ribbon);

	/// <summary>
	/// Identifies the <see cref="IsOpenChanged"/> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsOpenChangedEvent =
		RoutedEvent.Register<RibbonBackstage, RoutedEventArgs>(nameof(IsOpenChanged), RoutingStrategies.Bubble);

	/// <inheritdoc/>
	static RibbonBackstage()
	{
		SelectionModeProperty.OverrideDefaultValue<RibbonBackstage>(SelectionMode.Single);
		IsOpenProperty.Changed.AddClassHandler<RibbonBackstage>((x, _) => x.ProcessIsOpenChange());
		BarControlService.RootBarControlProperty.Changed.AddClassHandler<RibbonBackstage>((x, _) => x.ProcessRootBarControlChange());
	}

	/// <summary>
	/// Returns the value of the dependency property <see cref="HeaderAlignmentProperty" />.
	/// </summary>
	/// <param name="obj">The object from which to get the attached property value.</param>
	/// <returns>The value of the specified property.</returns>
	public static RibbonBackstageHeaderAlignment GetHeaderAlignment(AvaloniaObject obj)
		=> obj.GetValue(HeaderAlignmentProperty);
}
