/*
 * Builds two ToggleButton control themes for expander headers, one with a left-pointing chevron
 * and one with a right-pointing chevron. Each inherits the shared expander toggle theme and
 * overrides only the chevron path's geometry and height inside the template. The service provider
 * argument is what lets the base theme be looked up as a resource.
 */
using global::System;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Shapes;
using global::Avalonia.Layout;
using global::Avalonia.Markup.Xaml.MarkupExtensions;
using global::Avalonia.Media;
using global::Avalonia.Styling;
namespace Daldevel.AvaloniaTheme.MacOS.Internal
{
    internal partial class MacOsTheme : global::Avalonia.Styling.Styles
    {
        private class ExpanderChevronThemes
        {
            public static object BuildLeftChevronTheme(global::System.IServiceProvider param)
            {
                // The base theme is resolved once, when this method runs; the cast throws if the
                // resource found is not a ControlTheme.
                var theme = new ControlTheme
                {
                    TargetType = typeof(ToggleButton),
                    BasedOn = (ControlTheme)new StaticResourceExtension("ExpanderToggleButtonTheme").ProvideValue(param)
                };

                // Matches ^ /template/ Path#ExpandCollapseChevron, a Path with that name inside
                // the toggle button's own template.
                var chevronStyle = new Style
                {
                    Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Path)), "ExpandCollapseChevron")
                };
                // An open polyline from (7,0) to (0,7) to (7,14), so it is 7 units wide, 14 tall,
                // with its tip on the left.
                chevronStyle.Add(new Setter(Path.DataProperty, Geometry.Parse("M 7 0 L 0 7 L 7 14")));
                // Height comes from the resource dynamically, so the chevron rescales whenever
                // that resource changes.
                chevronStyle.Add(new Setter(Layoutable.HeightProperty, new DynamicResourceExtension("ExpanderChevronWidth")));

                theme.Add(chevronStyle);
                return theme;
            }

            public static object BuildRightChevronTheme(global::System.IServiceProvider param)
            {
                var theme = new ControlTheme
                {
                    TargetType = typeof(ToggleButton),
                    BasedOn = (ControlTheme)new StaticResourceExtension("ExpanderToggleButtonTheme").ProvideValue(param)
                };

                var chevronStyle = new Style
                {
                    Selector = Selectors.Name(Selectors.OfType(Selectors.Template(Selectors.Nesting(null)), typeof(Path)), "ExpandCollapseChevron")
                };
                // Mirror of the left chevron, with its tip at (7,7) on the right.
                chevronStyle.Add(new Setter(Path.DataProperty, Geometry.Parse("M 0 0 L 7 7 L 0 14")));
                chevronStyle.Add(new Setter(Layoutable.HeightProperty, new DynamicResourceExtension("ExpanderChevronWidth")));

                theme.Add(chevronStyle);
                return theme;
            }
        }
    }
}
