using System.Linq;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Media;

/// <summary>
/// Provides extension methods for brushes.
/// </summary>
public static class BrushCloneExtensions {

	/// <summary>
	/// Returns a mutable copy of a solid color or gradient brush; other brushes are returned as they are.
	/// </summary>
	/// <param name="brush">The brush.</param>
	/// <param name="deepCopy">Whether the gradient stops are copied too, rather than shared.</param>
	/// <returns>The copy.</returns>
	public static IBrush Clone(this IBrush brush, bool deepCopy) {
		GradientStops CopyStops(IGradientBrush b) {
			var stops = new GradientStops();
			stops.AddRange(b.GradientStops.Select(s => (!deepCopy && (s is GradientStop stop)) ? stop : new GradientStop(s.Color, s.Offset)));
			return stops;
		}

		return brush switch {
			ISolidColorBrush b => new SolidColorBrush(b.Color, b.Opacity) { Transform = b.Transform as Transform, TransformOrigin = b.TransformOrigin },
			ILinearGradientBrush b => new LinearGradientBrush {
				GradientStops = CopyStops(b), StartPoint = b.StartPoint, EndPoint = b.EndPoint, SpreadMethod = b.SpreadMethod,
				Opacity = b.Opacity, Transform = b.Transform as Transform, TransformOrigin = b.TransformOrigin,
			},
			IRadialGradientBrush b => new RadialGradientBrush {
				GradientStops = CopyStops(b), Center = b.Center, GradientOrigin = b.GradientOrigin, RadiusX = b.RadiusX, RadiusY = b.RadiusY,
				SpreadMethod = b.SpreadMethod, Opacity = b.Opacity, Transform = b.Transform as Transform, TransformOrigin = b.TransformOrigin,
			},
			_ => brush,
		};
	}

}
