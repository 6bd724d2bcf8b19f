namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies how the text of an <see cref="Avatar"/> is coloured.
/// </summary>
public enum AvatarTextAppearanceKind {

	/// <summary>Automatic solid colours derived from the text.</summary>
	AutomaticSolid,

	/// <summary>Automatic pastel colours derived from the text.</summary>
	AutomaticPastel,

	/// <summary>The colours that are set on the control.</summary>
	Manual,

}
