using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides extension methods that find and test the keyboard focus.
/// </summary>
public static class FocusExtensions {

	/// <summary>
	/// Returns the element of the top level that has the keyboard focus.
	/// </summary>
	/// <param name="topLevel">The top level.</param>
	/// <returns>The focused element, or <see langword="null"/> if none.</returns>
	public static IInputElement? GetFocusedElement(this TopLevel topLevel) => topLevel.FocusManager?.GetFocusedElement();

	/// <summary>
	/// Returns the visual of the window that has the keyboard focus.
	/// </summary>
	/// <param name="window">The window.</param>
	/// <returns>The focused visual, or <see langword="null"/> if none.</returns>
	public static Visual? FindFocusedVisual(this Window window) => window.GetFocusedElement() as Visual;

	/// <summary>
	/// Returns whether the visual or one of its (visual or logical) descendants has the keyboard focus.
	/// </summary>
	/// <param name="visual">The visual.</param>
	/// <returns><see langword="true"/> if the focus is within the visual; otherwise, <see langword="false"/>.</returns>
	public static bool IsFocusWithin(this Visual visual) {
		if (TopLevel.GetTopLevel(visual)?.GetFocusedElement() is not Visual focused)
			return false;
		return (focused == visual) || visual.IsVisualAncestorOf(focused) || ((focused is ILogical logical) && logical.GetLogicalAncestors().Contains(visual));
	}

	/// <summary>
	/// Returns the visual itself or its first visual descendant that can receive the focus.
	/// </summary>
	/// <param name="visual">The visual.</param>
	/// <returns>The first focusable element, or <see langword="null"/> if none.</returns>
	public static InputElement? GetFirstFocusableVisualDescendant(this Visual visual) => FindFirst(visual, false);

	/// <summary>
	/// Returns the visual itself or its first visual descendant that can receive the focus and is a tab stop.
	/// </summary>
	/// <param name="visual">The visual.</param>
	/// <returns>The first focusable tab stop, or <see langword="null"/> if none.</returns>
	public static InputElement? GetFirstTabStopVisualDescendant(this Visual visual) => FindFirst(visual, true);

	private static InputElement? FindFirst(Visual visual, bool isTabStopRequired) {
		if ((visual is InputElement e) && e.Focusable && e.IsEffectivelyEnabled && e.IsEffectivelyVisible && (!isTabStopRequired || e.IsTabStop))
			return e;
		foreach (var child in visual.GetVisualChildren())
			if (FindFirst(child, isTabStopRequired) is { } found)
				return found;
		return null;
	}

}
