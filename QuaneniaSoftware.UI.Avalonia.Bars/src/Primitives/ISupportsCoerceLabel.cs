namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Marks a control whose label is generated from its command or key when none is set.
/// </summary>
public interface ISupportsCoerceLabel {
}
