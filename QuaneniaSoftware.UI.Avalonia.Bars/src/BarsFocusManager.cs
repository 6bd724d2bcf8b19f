using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QuaneniaSoftware.Logging;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides methods for managing focus within Bars.
/// </summary>
internal static class BarsFocusManager {

	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger(typeof(BarsFocusManager));
	private static Dictionary<TopLevel, IList<Control>> visibleFocusControlsByWindow = new Dictionary<TopLevel, IList<Control>>();
	private static WeakReference? previouslyFocusedElementReference;

	/// <summary>
	/// Indicates if the element can take focus and is currently loaded.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <returns><c>true</c> if the element can take focus; otherwise, <c>false</c>.</returns>
	private static bool CanTakeFocus(IInputElement element) {
		if (element.IsEffectivelyVisible && element.IsEffectivelyEnabled && element.Focusable) {
			if (element is Control control && control.IsLoaded)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Closes menus related to the specified element.
	/// </summary>
	private static void CloseRelatedMenus(StyledElement? element) {
		using var scope = logger?.BeginScope();

		while (element != null) {
			// Close menus
			if (element is MenuBase menu) {
				if (menu.IsOpen)
					menu.Close();

				if (menu is ContextMenu contextMenu) {
					element = contextMenu.PlacementTarget;
					if (element is null)
						break;

					continue;
				}
			}
			else if (element is MenuItem menuItem) {
				if (menuItem.IsSubMenuOpen)
					menuItem.Close();
			}
			else if (element is BarPopupButtonBase popupButton) {
				if (popupButton.IsOpen)
					popupButton.Close();
			}

			// Close Ribbon items
			else if (element is RibbonQuickAccessToolBar quickAccessToolBar) {
				if (quickAccessToolBar.InlineOverflowButton?.Flyout is Flyout overflowFlyout && overflowFlyout.IsOpen)
					overflowFlyout.Hide();

				element = quickAccessToolBar.Ribbon;
				continue;
			}

			element = element?.Parent;
		}
	}

	/// <summary>
	/// Indicates if the specified event arguments can block focus from moving to a control.
	/// </summary>
	/// <typeparam name="T">The control type.</typeparam>
	/// <param name="sender">The control sender.</param>
	/// <param name="e">The event arguments.</param>
	/// <param name="control">Returns the focusable control if one exists; otherwise, <c>null</c>.</param>
	/// <returns><c>true</c> if focus can be blocked on it's way to the specified control; otherwise, <c>false</c>.</returns>
	/// <remarks>
	/// Focus can be blocked if the control is not in the main focus scope and the event source is not already set to focus.
	/// </remarks>
	public static bool CanBlockFocusOnClick<T>(object? sender, PointerPressedEventArgs e, [NotNullWhen(true)] out T? control) where T : Control {
		control = sender as T;
		if (!e.Handled && control != null) {
			// Only cancel the default FocusOnClick behavior if the mouse was pressed; this allows the AccessKeyManager to restore focus for keyboard focus
			if (e.GetCurrentPoint(control).Properties.PointerUpdateKind == PointerUpdateKind.LeftButtonPressed) {
				// Cancel focus moving to the control if it is not already in the main scope, giving a chance to pull it from the Popup to the Ribbon below
				if (!IsInMainFocusScope(control)) {
					// Only consider blocking focus if a previous element has focus in this scope; otherwise focus will move to the first focusable element
					// This block also ensures that parent Border-type containers can be clicked and focus on the control rather than be blocked
					var focusedElement = control.GetFocusedElementInInputRoot();
					if (focusedElement != null) {
						// See if user clicked on something that should always allow focus, blocking focus otherwise
						return IsInMainFocusScope(focusedElement);
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the focused <see cref="IInputElement"/> in this control's input root scope.
	/// </summary>
	public static IInputElement? GetFocusedElementInInputRoot(this Control? control) {
		if (control != null) {
			var parent = TopLevel.GetTopLevel(control);
			return parent?.FocusManager?.GetFocusedElement();
		}

		return null;
	}

	/// <summary>
	/// Indicates if focus is currently on an actionable button or menu item.
	/// </summary>
	/// <param name="inputRoot">The current <see cref="IInputRoot"/>.</param>
	/// <returns>
	/// <c>true</c> if focus is currently on an actionable button or menu item; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsFocusedOnActionableButtonOrMenuItem(IInputRoot inputRoot) {
		var focusedElement = inputRoot?.FocusManager?.GetFocusedElement();
		if (focusedElement is BarPopupButtonBase barButton)
			return barButton.IsEffectivelyEnabled;
		if (focusedElement is MenuItem menuItem)
			return menuItem.IsEffectivelyEnabled;
		return false;
	}

	/// <summary>
	/// Indicates if the specified visual is in the main focus scope, usually the main Ribbon.
	/// </summary>
	/// <param name="element">The element to check.</param>
	/// <returns><c>true</c> if the <see cref="IInputElement"/> is in the main focus scope; otherwise, <c>false</c>.</returns>
	public static bool IsInMainFocusScope(IInputElement element) {
		bool isOutOfMainScope = false;

		if (element is IRootBarControl || element is MenuItem || element is BarMenuPanel) {
			isOutOfMainScope = true;
		}
		// Check hierarchy
		else if (element is Visual visualElement) {
			// Special case:  gallery item can be displayed in main scope or flyout scope, so see if the parent is inside a BarMenuGallery
			if (element is BarGalleryItem) {
				var parentVisual = visualElement.Parent as Visual;
				if (parentVisual is BarMenuGallery)
					isOutOfMainScope = true;
				else
					isOutOfMainScope = (parentVisual?.GetRootBarControlVisualAncestor() != null);
			}
			else if (visualElement.GetRootBarControlVisualAncestor() != null) {
				isOutOfMainScope = true;
			}
			else {
				foreach (var visualAncestor in visualElement.GetVisualAncestors()) {
					if (visualAncestor is RibbonQuickAccessToolBarHost ||
						visualAncestor is BarMenuControlWrapper) {
						isOutOfMainScope = true;
						break;
					}
				}
			}
		}
		else
			isOutOfMainScope = false;

		return !isOutOfMainScope;
	}

	/// <summary>
	/// Gets the previously focused element, or <c>null</c> if the element has been garbage collected.
	/// </summary>
	public static IInputElement? PreviouslyFocusedElement {
		get {
			if (previouslyFocusedElementReference != null) {
				if (previouslyFocusedElementReference.IsAlive)
					return previouslyFocusedElementReference.Target as IInputElement;
				else
					previouslyFocusedElementReference = null;
			}
			return null;
		}
	}

	/// <summary>
	/// Restores focus to the main scope, which may be the <see cref="Ribbon"/> if the previously focused element was inside it.
	/// </summary>
	public static bool RestoreFocusToMainFocusScope() {
		using var scope = logger?.BeginScope();

		var previousElement = PreviouslyFocusedElement;

		// If the previously focused element can take focus, do so...
		if (previousElement != null) {
			if (CanTakeFocus(previousElement)) {
				return previousElement.Focus();
			}

			// If the previously focused element cannot take focus, then we want to walk up the logical tree
			// to try to focus on the first parent that might be able to take focus
			else {
				var parentElement = previousElement as StyledElement;
				if (parentElement != null) {
					while (parentElement.Parent != null) {
						parentElement = parentElement.Parent;
						if (parentElement is IInputElement parentInputElement && CanTakeFocus(parentInputElement)) {
							return parentInputElement.Focus();
						}
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Restores focus to the main focus scope if the specified element is outside of it, and closes related menus.
	/// </summary>
	/// <param name="element">The <see cref="IInputElement"/> to check.</param>
	/// <returns><c>true</c> if focus was restored to the main focus scope; otherwise, <c>false</c>.</returns>
	public static bool RestoreFocusToMainFocusScope(IInputElement element) {
		using var scope = logger?.BeginScope();

		if (!IsInMainFocusScope(element)) {
			// Ensure that the main focus scope has focus
			var result = RestoreFocusToMainFocusScope();

			// Close menus related to the specified element
			CloseRelatedMenus(element as StyledElement);

			return result;
		}

		return false;
	}

}
