namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Provides the members of a control that may take the remaining room of its row in a panel.
/// </summary>
public interface ISupportsStarSizing {
	/// <summary>
	/// Gets whether the control may take the remaining room of its row.
	/// </summary>
	bool IsStarSizingAllowed { get; }
}
