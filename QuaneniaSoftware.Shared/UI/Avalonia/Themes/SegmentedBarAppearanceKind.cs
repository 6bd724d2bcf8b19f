namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Specifies the appearance of the corners of a segmented bar.
/// </summary>
public enum SegmentedBarAppearanceKind {

	/// <summary>The default appearance of the theme.</summary>
	Default,

	/// <summary>The round appearance.</summary>
	Round,

	/// <summary>The rounded appearance.</summary>
	Rounded,

	/// <summary>The squarish appearance.</summary>
	Squarish,

	/// <summary>The square appearance.</summary>
	Square,

}
