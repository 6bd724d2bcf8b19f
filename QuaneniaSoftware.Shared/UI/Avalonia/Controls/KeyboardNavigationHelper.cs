using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Finds the element that the keyboard focus moves to within a scope.
/// </summary>
public static class KeyboardNavigationHelper {

	/// <summary>
	/// Returns the focusable element within the scope that the focus moves to from the specified element in the specified direction.
	/// </summary>
	/// <param name="element">The element that has the focus; may be <see langword="null"/> for <see cref="NavigationDirection.First"/> and <see cref="NavigationDirection.Last"/>.</param>
	/// <param name="direction">The direction: first or last element, next or previous in tree order, or the nearest one left, right, up or down.</param>
	/// <param name="scope">The visual whose descendants are searched.</param>
	/// <returns>The element, or <see langword="null"/> if there is none in that direction (the search does not wrap).</returns>
	public static IInputElement? GetNext(IInputElement? element, NavigationDirection direction, Visual scope) {
		var from = element as Visual;
		var candidates = new List<InputElement>();
		var fromIndex = -1;
		void Collect(Visual v) {
			if (v == from)
				fromIndex = candidates.Count;
			else if ((v is InputElement e) && e.Focusable && e.IsEffectivelyEnabled && e.IsEffectivelyVisible && (v != scope))
				candidates.Add(e);
			if (v != from)
				foreach (var child in v.GetVisualChildren())
					Collect(child);
		}
		Collect(scope);

		switch (direction) {
			case NavigationDirection.First:
				return candidates.FirstOrDefault();
			case NavigationDirection.Last:
				return candidates.LastOrDefault();
			case NavigationDirection.Next:
				return ((fromIndex >= 0) && (fromIndex < candidates.Count)) ? candidates[fromIndex] : null;
			case NavigationDirection.Previous:
				return (fromIndex > 0) ? candidates[fromIndex - 1] : null;
		}

		if ((from is null) || (from.TransformToVisual(scope) is not { } fromTransform))
			return null;
		var fromRect = new Rect(from.Bounds.Size).TransformToAABB(fromTransform);
		InputElement? best = null;
		var bestScore = double.MaxValue;
		foreach (var candidate in candidates) {
			if (candidate.TransformToVisual(scope) is not { } transform)
				continue;
			var rect = new Rect(candidate.Bounds.Size).TransformToAABB(transform);
			var (along, across) = direction switch {
				NavigationDirection.Left => (fromRect.Left - rect.Right, rect.Center.Y - fromRect.Center.Y),
				NavigationDirection.Right => (rect.Left - fromRect.Right, rect.Center.Y - fromRect.Center.Y),
				NavigationDirection.Up => (fromRect.Top - rect.Bottom, rect.Center.X - fromRect.Center.X),
				_ => (rect.Top - fromRect.Bottom, rect.Center.X - fromRect.Center.X),
			};
			if (along < -0.5)
				continue;
			var score = along + 2 * Math.Abs(across);
			if (score < bestScore) {
				best = candidate;
				bestScore = score;
			}
		}
		return best;
	}

}
