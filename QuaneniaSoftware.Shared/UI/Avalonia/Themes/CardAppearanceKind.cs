namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Specifies the appearance of the corners of a card.
/// </summary>
public enum CardAppearanceKind {

	/// <summary>The default appearance of the theme.</summary>
	Default,

	/// <summary>The round appearance.</summary>
	Round,

	/// <summary>The squarish appearance.</summary>
	Squarish,

	/// <summary>The square appearance.</summary>
	Square,

}
