using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a panel that arranges bar menu items, gallery controls, and their surrounding separators.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public class BarMenuPanel : Panel, ICustomKeyboardNavigation, INavigableContainer, IRenderingControl
{
	static BarMenuPanel()
	{
		FocusableProperty.OverrideDefaultValue<BarMenuPanel>(true);
		IsTabStopProperty.OverrideDefaultValue<BarMenuPanel>(false);
	}

	/// <summary>
	/// Returns whether the navigation direction is supported and gets the next element to have focus.
	/// </summary>
	(bool handled, IInputElement? next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction)
	{
		var returnValue = GetNext(element, direction);
		return (returnValue != null, returnValue);
	}

	/// <summary>
	/// Returns the next control in the specified direction.
	/// </summary>
	IInputElement? INavigableContainer.GetControl(NavigationDirection direction, IInputElement? from, bool wrap)
	{
		return GetNext(from, direction);
	}

	/// <inheritdoc />
	void IRenderingControl.Render(DrawingContext context)
	{
		if (WidthRectHeights.Any() &&
			Application.Current?.TryGetResource(ThemeResourceKind.BarMenuItemSeparatorBrush.ToResourceKey(), ActualThemeVariant, out var lineBrushResource) == true &&
			lineBrushResource is IBrush lineBrush)
		{
			foreach (var left in WidthRectHeights)
				context.DrawRectangle(lineBrush, null, new Rect(0, left, Bounds.Width, 1), 0, 0);
		}
	}

	/// <summary>
	/// Gets the next element to have focus based on the current element and direction.
	/// </summary>
	private IInputElement? GetNext(IInputElement? element, NavigationDirection direction)
	{
		var next = KeyboardNavigationHelper.GetNext(element, direction, this);

		if (next == null)
		{
			switch (direction)
			{
				case NavigationDirection.Down:
					next = KeyboardNavigationHelper.GetNext(element, NavigationDirection.First, this);
					break;
				case NavigationDirection.Up:
					next = KeyboardNavigationHelper.GetNext(element, NavigationDirection.Last, this);
					break;
			}
		}

		return next;
	}

	/// <summary>
	/// Initializes the panel.
	/// </summary>
	private void InitializePanel(
		out IList<Control> orderedControls,
		out BarMenuGallery? firstGallery,
		out IList<Control>? autoHiddenChildElements)
	{
		// Get the visible children
		var orderedChildren = Children
			.Where(c => c.IsVisible)
			.ToList();

		firstGallery = null;
		autoHiddenChildElements = null;

		var includeTrailingSeparator = true;
		for (var i = orderedChildren.Count - 1; i >= 0; i--)
		{
			var child = orderedChildren[i];
			if (child is BarMenuGallery gallery)
			{
				// Check for trailing separator we can hide because this item is allowed to have surrounding separators
				// (otherwise it looks wrong to leave any leading separator)
				if (includeTrailingSeparator &&
					gallery.AreSurroundingSeparatorsAllowed &&
					(i + 1) < orderedChildren.Count &&
					orderedChildren[i + 1] is BarMenuSeparator trailingSeparator)
				{
					orderedChildren.RemoveAt(i + 1);
					(autoHiddenChildElements ??= new List<Control>()).Add(trailingSeparator);
				}

				firstGallery = gallery;
				includeTrailingSeparator = gallery.AreSurroundingSeparatorsAllowed;
			}
			else if (child is not BarMenuSeparator)
				includeTrailingSeparator = false;
		}

		// Check for leading separator to hide
		if (orderedChildren.FirstOrDefault() is BarMenuSeparator leadingSeparator)
		{
			orderedChildren.RemoveAt(0);
			(autoHiddenChildElements ??= new List<Control>()).Add(leadingSeparator);
		}

		orderedControls = orderedChildren;
	}

	/// <summary>
	/// Called when this panel's current result popup child is updated and we need to invalidate measurements from it on up.
	/// </summary>
	private void OnRelatedResultPopupContentHostUpdated()
	{
		this.InvalidateMeasureForVisualAncestorPath<ResizablePopupContentHost>(includeSelf: true);
	}

	/// <summary>
	/// Arranges and sizes the control according to the specified constraints.
	/// </summary>
	protected override Size ArrangeOverride(Size finalSize)
	{
		InitializePanel(
			out var orderedChildren,
			out var firstGallery,
			out var autoHiddenChildElements);

		// Hide auto-hidden children but still do a minimal arrange to ensure the keyboard focus can't select them and call back
		if (autoHiddenChildElements != null)
		{
			foreach (var child in autoHiddenChildElements)
				child.Arrange(new(-100, -100, 0, 0));
		}

		// Calculate the other desired size
		var otherDesiredHeight = 0.0;
		var includeSurroundingSeparators = false;
		foreach (var child in orderedChildren)
		{
			var isGallery = child is BarMenuGallery gallery && gallery.AreSurroundingSeparatorsAllowed;
			if (includeSurroundingSeparators ||
				(isGallery &&
				(otherDesiredHeight > 0)))
			{
				otherDesiredHeight += 3;
			}
			includeSurroundingSeparators = isGallery;

			if (child != firstGallery)
				otherDesiredHeight += child.DesiredSize.Height;
		}

		var galleryActualHeight = Math.Max(0, finalSize.Height - otherDesiredHeight);

		// Arrange each child
		var offset = 0.0;
		includeSurroundingSeparators = false;
		this.WidthRectHeights.Clear();
		foreach (var child in orderedChildren)
		{
			var isGallery = child is BarMenuGallery gallery && gallery.AreSurroundingSeparatorsAllowed;
			if (includeSurroundingSeparators ||
				(isGallery &&
				(offset > 0)))
			{
				this.WidthRectHeights.Add(1 + offset);
				offset += 3;
			}
			includeSurroundingSeparators = isGallery;

			var rect = child == firstGallery
				? new Rect(0d, offset, Math.Max(0, finalSize.Width), galleryActualHeight)
				: new Rect(0d, offset, Math.Max(0, finalSize.Width), child.DesiredSize.Height);
			child.Arrange(rect);

			offset += rect.Height;
		}

		return finalSize;
	}

	/// <summary>
	/// Measures the control.
	/// </summary>
	protected override Size MeasureOverride(Size constraint)
	{
		InitializePanel(
			out var orderedChildren,
			out var firstGallery,
			out var autoHiddenChildElements);

		var w = 0.0d;
		var h = 0.0d;

		// Measure all children except the gallery (which should fill remaining height)
		var totalHeight = 0.0d;
		var includeSurroundingSeparators = false;
		foreach (var child in orderedChildren)
		{
			var isGallery = child is BarMenuGallery gallery && gallery.AreSurroundingSeparatorsAllowed;
			if (includeSurroundingSeparators ||
				(isGallery &&
				(totalHeight > 0)))
			{
				totalHeight += 3;
			}
			includeSurroundingSeparators = isGallery;

			if (child is not BarMenuGallery)
			{
				child.Measure(constraint);
				w = Math.Max(w, child.DesiredSize.Width);
				totalHeight += child.DesiredSize.Height;
			}
		}

		var galleryHeightConstraint = (double.IsPositiveInfinity(constraint.Height))
			? double.PositiveInfinity
			: Math.Max(0, constraint.Height - totalHeight);

		// Measure the gallery
		if (firstGallery != null)
		{
			foreach (var child in orderedChildren)
			{
				if (child is BarMenuGallery gallery)
				{
					var galleryConstraint = new Size(
						constraint.Width,
						child == firstGallery ? galleryHeightConstraint : constraint.Height);
					gallery.SurroundingMenuItemMaxWidth = w;
					gallery.Measure(galleryConstraint);
					w = Math.Max(w, child.DesiredSize.Width);
				}
			}
		}

		includeSurroundingSeparators = false;
		foreach (var child in orderedChildren)
		{
			var isGallery = child is BarMenuGallery gallery && gallery.AreSurroundingSeparatorsAllowed;
			if (includeSurroundingSeparators ||
				(isGallery &&
				(h > 0)))
			{
				h += 3;
			}
			includeSurroundingSeparators = isGallery;

			h += child.DesiredSize.Height;
		}

		// Clean up the size values
		w = Math.Round(w, MidpointRounding.AwayFromZero); // Round up if possible to avoid menu items being clipped
		h = Math.Round(h, MidpointRounding.AwayFromZero); // Round up if possible to avoid menu items being clipped

		// Clamp the desired size within the max-width/height set by the client caller
		if (!double.IsPositiveInfinity(constraint.Width))
			w = Math.Min(constraint.Width, w);
		if (!double.IsPositiveInfinity(constraint.Height))
			h = Math.Min(constraint.Height, h);

		// Sync with the ResizablePopupContentHost
		if (ResultPopupContentHost is { } popupContentHost &&
			(popupContentHost.DragResizableControl != firstGallery))
		{
			popupContentHost.DragResizableControl = firstGallery;
			Dispatcher.UIThread.InvokeAsync(OnRelatedResultPopupContentHostUpdated, DispatcherPriority.Send);
		}

		return new Size(w, h);
	}

	/// <summary>
	/// Gets the <see cref="ResizablePopupContentHost" /> that currently contains this instance.
	/// </summary>
	private ResizablePopupContentHost? ResultPopupContentHost => this.FindAncestorOfType<ResizablePopupContentHost>(false);

	private readonly List<double> WidthRectHeights = new();
}
