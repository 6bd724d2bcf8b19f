using System.Linq;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Styling;
using QuaneniaSoftware.Properties;
using QuaneniaSoftware.UI.Avalonia.Themes;
using QuaneniaSoftware.UI.Avalonia.Themes.Generation;
using Xunit;

namespace Tests.Shared;

public class ModernThemeTests
{
    public sealed class ThemedControl : TemplatedControl { }

    /// <summary>A product whose AssemblyInfo chooses the theme of its control by the theme definition.</summary>
    public sealed class ThemedProduct : UIAssemblyInfoBase
    {
        public static ThemedProduct Instance { get; } = new();
        public override int ProductId => 4712;
        protected override IControlThemeResourceDictionary CreateControlThemeResourceDictionary(ModernTheme owner) => new Themes(owner);
    }

    private sealed class Themes : ControlThemeResourceDictionaryBase
    {
        public Themes(ModernTheme owner)
        {
            this[nameof(ControlThemeKind.Badge)] = new ControlTheme(typeof(ThemedControl));
            this[nameof(ControlThemeKind.BadgeRound)] = new ControlTheme(typeof(ThemedControl));
            AddControlTheme(owner, typeof(ThemedControl), owner.Definition?.BadgeAppearanceKind == BadgeAppearanceKind.Round ? ControlThemeKind.BadgeRound : ControlThemeKind.Badge);
        }
    }

    [AvaloniaFact]
    public void ThemeGathersEachProductsControlThemesByItsDefinition()
    {
        // Other products name their themes by the same kinds, so the kind's theme is taken from this product's own dictionary.
        static object? Own(ModernTheme theme, ControlThemeKind kind) => theme.Resources.MergedDictionaries.OfType<Themes>().Single()[kind.ToString()];
        var theme = new ModernTheme();
        Assert.True(theme.TryGetResource(typeof(ThemedControl), null, out var standard));
        Assert.Same(Own(theme, ControlThemeKind.Badge), standard);

        theme.Definition = new ThemeDefinition { BadgeAppearanceKind = BadgeAppearanceKind.Round };
        Assert.True(theme.TryGetResource(typeof(ThemedControl), null, out var round));
        Assert.Same(Own(theme, ControlThemeKind.BadgeRound), round);
    }
}
