namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Specifies the resources that a theme provides to the controls.
/// </summary>
public enum ThemeResourceKind {

	/// <summary>The brush of the separator lines between the items of a bar menu.</summary>
	BarMenuItemSeparatorBrush,

	/// <summary>The size (a <see cref="double"/>) of a small icon.</summary>
	SmallIconSize,

}
