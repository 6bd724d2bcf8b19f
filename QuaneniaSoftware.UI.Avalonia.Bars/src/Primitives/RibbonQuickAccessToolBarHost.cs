namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using global::Avalonia.Controls;

/// <summary>
/// Renders a <see cref="Ribbon"/> tab quick access toolbar.
/// </summary>
/// <remarks>
/// <para><b>RibbonQuickAccessToolBarHost</b> can be included in a <see cref="Ribbon"/> template.  However,
/// this is only useful in a scenario where a separate toolbar location is required separate from that which is provided
/// by a normal render of a quick access toolbar.  If one is included within the visual tree at the
/// <see cref="BarControlLocation.Ribbon"/> location, it will be associated with the <see cref="Ribbon"/> when
/// <see cref="Control.OnApplyTemplate"/> is called.</para>
/// </remarks>
public class RibbonQuickAccessToolBarHost : Decorator {}
