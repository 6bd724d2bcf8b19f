namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents the toolbar shown at the end of the tab row of a <see cref="Ribbon"/>.
/// </summary>
public class RibbonTabRowToolBar : StandaloneToolBar {
}
