namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Specifies the appearance of the corners of a badge.
/// </summary>
public enum BadgeAppearanceKind {

	/// <summary>The default appearance of the theme.</summary>
	Default,

	/// <summary>The round appearance.</summary>
	Round,

	/// <summary>The rounded appearance.</summary>
	Rounded,

}
