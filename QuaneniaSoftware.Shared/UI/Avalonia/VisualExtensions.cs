using Avalonia;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia;

/// <summary>
/// Provides extension methods for <see cref="Visual"/>.
/// </summary>
public static class VisualExtensions {

	/// <summary>
	/// Invalidates the measure of the visual and of its visual ancestors up to the templated parent of the template that holds it.
	/// </summary>
	/// <param name="visual">The visual.</param>
	public static void InvalidateMeasureForAllVisualsInSameTemplate(this Visual visual) {
		var templatedParent = visual.TemplatedParent;
		for (Visual? v = visual; v is not null; v = v.GetVisualParent()) {
			(v as Layoutable)?.InvalidateMeasure();
			if ((templatedParent is null) || (v == templatedParent) || (v.TemplatedParent != templatedParent))
				break;
		}
	}

	/// <summary>
	/// Invalidates the measure of the visual ancestors of the visual up to the first one of type <typeparamref name="T"/>.
	/// </summary>
	/// <typeparam name="T">The type of the ancestor that ends the path.</typeparam>
	/// <param name="visual">The visual.</param>
	/// <param name="includeSelf">Whether the visual itself is invalidated too.</param>
	public static void InvalidateMeasureForVisualAncestorPath<T>(this Visual visual, bool includeSelf) where T : Visual {
		for (var v = includeSelf ? visual : visual.GetVisualParent(); v is not null; v = v.GetVisualParent()) {
			(v as Layoutable)?.InvalidateMeasure();
			if (v is T)
				break;
		}
	}

	/// <summary>
	/// Returns whether the pointer of the event is over the visual.
	/// </summary>
	/// <param name="e">The pointer event.</param>
	/// <param name="visual">The visual.</param>
	/// <returns><see langword="true"/> if the pointer is within the bounds of the visual; otherwise, <see langword="false"/>.</returns>
	public static bool IsPointerOver(this global::Avalonia.Input.PointerEventArgs e, Visual visual)
		=> new Rect(visual.Bounds.Size).Contains(e.GetPosition(visual));

	/// <summary>
	/// Returns the text of the key gesture in the form of the current platform.
	/// </summary>
	/// <param name="gesture">The key gesture.</param>
	/// <returns>The text of the key gesture.</returns>
	public static string ToPlatformString(this global::Avalonia.Input.KeyGesture gesture) => gesture.ToString("p", null);

	/// <summary>
	/// Returns whether all corners of the corner radius are zero.
	/// </summary>
	/// <param name="cornerRadius">The corner radius.</param>
	/// <returns><see langword="true"/> if all corners are zero; otherwise, <see langword="false"/>.</returns>
	public static bool IsZero(this CornerRadius cornerRadius)
		=> (cornerRadius.TopLeft == 0) && (cornerRadius.TopRight == 0) && (cornerRadius.BottomRight == 0) && (cornerRadius.BottomLeft == 0);

	/// <summary>
	/// Returns whether the theme variant is dark or inherits from the dark variant.
	/// </summary>
	/// <param name="variant">The theme variant.</param>
	/// <returns><see langword="true"/> if the variant is dark; otherwise, <see langword="false"/>.</returns>
	public static bool IsDark(this global::Avalonia.Styling.ThemeVariant? variant) {
		for (var v = variant; v is not null; v = v.InheritVariant)
			if (v == global::Avalonia.Styling.ThemeVariant.Dark)
				return true;
		return false;
	}

}
