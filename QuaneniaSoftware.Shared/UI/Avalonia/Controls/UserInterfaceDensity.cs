namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies how densely the controls are laid out.
/// </summary>
public enum UserInterfaceDensity {

	/// <summary>The normal spacing.</summary>
	Normal,

	/// <summary>A narrow spacing, where panels add suggested spacers between groups of items.</summary>
	Narrow,

}
