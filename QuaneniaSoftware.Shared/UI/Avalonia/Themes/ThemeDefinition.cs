namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Describes the aspects of a <see cref="ModernTheme"/> from which the control themes are chosen.
/// </summary>
public class ThemeDefinition {

	/// <summary>
	/// Gets or sets the appearance of badges.
	/// </summary>
	public BadgeAppearanceKind BadgeAppearanceKind { get; set; }

	/// <summary>
	/// Gets or sets the appearance of cards.
	/// </summary>
	public CardAppearanceKind CardAppearanceKind { get; set; }

	/// <summary>
	/// Gets or sets the appearance of segmented bars.
	/// </summary>
	public SegmentedBarAppearanceKind SegmentedBarAppearanceKind { get; set; }

}
