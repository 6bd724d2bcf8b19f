/*
 * Builds the eight converters behind the static properties of BorderConverters: four
 * CornerRadiusFilterConverter instances that each keep two adjacent corners of a corner radius,
 * and four ThicknessConverter instances that each keep three sides of a thickness. Each Build
 * method passes its service provider through CreateContext and returns a new converter typed as
 * object, which the property initializers cast to IValueConverter. The initializers call each
 * method once with a null provider, so each property returns the same instance every time it is
 * read.
 */
using System;
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media.Transformation;

namespace CompiledAvaloniaXaml
{
    public partial class BorderConverters
    {
        partial class XamlClosure_1
        {
            public static object Build_158(global::System.IServiceProvider _)
            {
                // The provider is null when called from the property initializers; the converter
                // built below does not depend on it.
                var __context = CreateContext(_);
                // The flags are combined with a bitwise or, so the filter keeps both bottom
                // corners and drops the two top ones.
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter {Filter = global::Avalonia.Controls.Converters.Corners.BottomLeft|global::Avalonia.Controls.Converters.Corners.BottomRight};
            }
            public static object Build_159(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                // The left pair is the top-left and bottom-left corners, one from each edge.
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter {Filter = global::Avalonia.Controls.Converters.Corners.TopLeft|global::Avalonia.Controls.Converters.Corners.BottomLeft};
            }
            public static object Build_160(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter {Filter = global::Avalonia.Controls.Converters.Corners.TopRight|global::Avalonia.Controls.Converters.Corners.BottomRight};
            }
            public static object Build_161(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                // The top pair mirrors the bottom pair in Build_158.
                return new global::Avalonia.Controls.Converters.CornerRadiusFilterConverter {Filter = global::Avalonia.Controls.Converters.Corners.TopLeft|global::Avalonia.Controls.Converters.Corners.TopRight};
            }
            public static object Build_162(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                // Left, Right and Bottom leave out only Top, which matches
                // NoTopThicknessConverter.
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter {Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left|global::QuaneniaSoftware.UI.Avalonia.Sides.Right|global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom};
            }
            public static object Build_163(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                // Top and Bottom stay with Left, so only Right is dropped.
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter {Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left|global::QuaneniaSoftware.UI.Avalonia.Sides.Top|global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom};
            }
            public static object Build_164(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter {Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Top|global::QuaneniaSoftware.UI.Avalonia.Sides.Right|global::QuaneniaSoftware.UI.Avalonia.Sides.Bottom};
            }
            public static object Build_165(global::System.IServiceProvider _)
            {
                var __context = CreateContext(_);
                // Left, Right and Top leave out only Bottom, the counterpart of Build_162.
                return new global::QuaneniaSoftware.UI.Avalonia.Controls.Converters.ThicknessConverter {Filter = global::QuaneniaSoftware.UI.Avalonia.Sides.Left|global::QuaneniaSoftware.UI.Avalonia.Sides.Right|global::QuaneniaSoftware.UI.Avalonia.Sides.Top};
            }
        }
    }
}
