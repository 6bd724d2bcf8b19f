namespace QuaneniaSoftware.UI.Avalonia.Themes;

using Avalonia.Controls;
using Generation;


/// <summary>
/// Represents a <see cref="global::Avalonia.Controls.ResourceDictionary"/> for the Quanenia Fundamentals.
/// </summary>
internal class FundamentalsThemeResourceDictionary : ControlThemeResourceDictionaryBase {

	/// <summary>
	/// Initializes a new instance of the <see cref="FundamentalsThemeResourceDictionary"/> class.
	/// </summary>
	/// <param name="owner">The theme that owns this resource dictionary.</param>
	public FundamentalsThemeResourceDictionary(ModernTheme owner) {
		// Populate resources
		this.SetUpThemeResources(owner);
	}

	/// <summary>
	/// Sets up the theme resources based on theme aspects retrieved from the specified owner.
	/// </summary>
	/// <param name="owner">The owner theme containing the theme definition from which aspects are to be applied.</param>
	void SetUpThemeResources(ModernTheme owner) {
		var themeDefinition = owner.Definition ?? new();

		// ##
		// ## Badge aspect
		// ##
		AddControlTheme(owner, typeof(Badge), themeDefinition.BadgeAppearanceKind switch {
			BadgeAppearanceKind.Round => ControlThemeKind.BadgeRound,
			BadgeAppearanceKind.Rounded => ControlThemeKind.BadgeRounded,
			_ => ControlThemeKind.Badge,
		});

		// ##
		// ## Card aspect
		// ##
		AddControlTheme(owner, typeof(Card), themeDefinition.CardAppearanceKind switch {
			CardAppearanceKind.Round => ControlThemeKind.CardRound,
			CardAppearanceKind.Squarish => ControlThemeKind.CardSquarish,
			CardAppearanceKind.Square => ControlThemeKind.CardSquare,
			_ => ControlThemeKind.Card,
		});

		// ##
		// ## SegmentedBar aspect
		// ##
		AddControlTheme(owner, typeof(SegmentedBar), themeDefinition.SegmentedBarAppearanceKind switch {
			SegmentedBarAppearanceKind.Round => ControlThemeKind.SegmentedBarRound,
			SegmentedBarAppearanceKind.Rounded => ControlThemeKind.SegmentedBarRounded,
			SegmentedBarAppearanceKind.Squarish => ControlThemeKind.SegmentedBarSquarish,
			SegmentedBarAppearanceKind.Square => ControlThemeKind.SegmentedBarSquare,
			_ => ControlThemeKind.SegmentedBar,
		});

		// ##
		// ## SettingsCard aspect
		// ##
		AddControlTheme(owner, typeof(SettingsCard), ControlThemeKind.SettingsCard);
	}

}
