/*
 * Produces tinted copies of brushes by cloning the brush and passing its solid color, or each
 * gradient stop color, through TintColor.
 */
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Media;

namespace QuaneniaSoftware.Internal;

internal static class BrushTintHelper
{
	public static IBrush ToSolidColorBrush(IBrush brush)
	{
		// Collapses a linear gradient to a solid brush of its last stop's color; other brushes,
		// and gradients without stops, come back unchanged.
		if (brush is ILinearGradientBrush { GradientStops: var gradientStops } && gradientStops.Count > 0 && gradientStops[gradientStops.Count - 1] is var gradientStop && gradientStop != null)
		{
			return new SolidColorBrush(gradientStop.Color);
		}
		return brush;
	}

	public static IBrush CreateTintedBrush(IBrush brush, Color tintColor, bool useTintAlpha)
	{
		if (brush == null)
		{
			return null;
		}
		// The deep clone keeps the caller's brush and its stops unchanged when colors are
		// rewritten below.
		IBrush iBrush = brush.Clone(deepCopy: true);
		// A transparent tint returns the untouched clone.
		if (tintColor != Colors.Transparent)
		{
			if (iBrush is SolidColorBrush solidColorBrush)
			{
				solidColorBrush.Color = TintColor(solidColorBrush.Color, tintColor, useTintAlpha);
			}
			else if (iBrush is GradientBrush gradientBrush)
			{
				foreach (GradientStop gradientStop in gradientBrush.GradientStops)
				{
					gradientStop.Color = TintColor(gradientStop.Color, tintColor, useTintAlpha);
				}
			}
		}
		return iBrush;
	}

	public static Color TintColor(Color color, Color tintColor, bool useTintAlpha)
	{
		UIColor tinted = color.ToUIColor().Tint(tintColor);
		if (useTintAlpha)
		{
			double tintAlpha = tintColor.A / 255.0;
			UIColor mixed = QuaneniaSoftware.UI.Avalonia.Media.UIColor.FromMix(color, tinted, tintAlpha);
			// Alpha moves from the original toward the mixed alpha by the tint weight, e.g.
			// original 255, mixed 0, weight 0.5 gives 127.
			mixed.RgbAlpha = (byte)(color.A - (color.A - mixed.RgbAlpha) * tintAlpha);
			tinted = mixed.ToRgb();
		}
		return tinted;
	}
}
