namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies the kind of a <see cref="Badge"/>.
/// </summary>
public enum BadgeKind {

	/// <summary>The default badge.</summary>
	Default,

}
