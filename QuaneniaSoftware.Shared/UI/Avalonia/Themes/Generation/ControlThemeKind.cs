namespace QuaneniaSoftware.UI.Avalonia.Themes.Generation;

/// <summary>
/// Specifies the control themes that a product provides; each is held under its name as resource key (e.g. <c>BadgeRound</c>).
/// </summary>
public enum ControlThemeKind {

	/// <summary>The default theme of a badge.</summary>
	Badge,

	/// <summary>The theme of a badge with round corners.</summary>
	BadgeRound,

	/// <summary>The theme of a badge with rounded corners.</summary>
	BadgeRounded,

	/// <summary>The default theme of a card.</summary>
	Card,

	/// <summary>The theme of a card with round corners.</summary>
	CardRound,

	/// <summary>The theme of a card with squarish corners.</summary>
	CardSquarish,

	/// <summary>The theme of a card with square corners.</summary>
	CardSquare,

	/// <summary>The default theme of a segmented bar.</summary>
	SegmentedBar,

	/// <summary>The theme of a segmented bar with round corners.</summary>
	SegmentedBarRound,

	/// <summary>The theme of a segmented bar with rounded corners.</summary>
	SegmentedBarRounded,

	/// <summary>The theme of a segmented bar with squarish corners.</summary>
	SegmentedBarSquarish,

	/// <summary>The theme of a segmented bar with square corners.</summary>
	SegmentedBarSquare,

	/// <summary>The theme of a settings card.</summary>
	SettingsCard,

}
