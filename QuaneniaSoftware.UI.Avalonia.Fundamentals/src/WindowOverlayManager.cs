namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

/// <summary>
/// Represents a panel in the overlay layer of a <see cref="TopLevel"/> that covers its content and shows overlays centred over it.
/// </summary>
public class WindowOverlayManager : Panel {

	#region Properties

	/// <summary>
	/// Gets the overlays that are shown, the topmost last.
	/// </summary>
	public IEnumerable<Control> Overlays => this.Children;

	#endregion

	#region Methods

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		foreach (var child in this.Children) {
			var size = new Size(Math.Min(child.DesiredSize.Width, finalSize.Width), Math.Min(child.DesiredSize.Height, finalSize.Height));
			child.Arrange(new Rect(new Point((finalSize.Width - size.Width) / 2, (finalSize.Height - size.Height) / 2), size));
		}
		return finalSize;
	}

	/// <summary>
	/// Hides an overlay that was shown over the specified <see cref="TopLevel"/>.
	/// </summary>
	/// <param name="topLevel">The <see cref="TopLevel"/>.</param>
	/// <param name="overlay">The overlay.</param>
	public static void Hide(TopLevel topLevel, Control overlay) {
		if (TryFind(topLevel, out var manager)) {
			manager.Children.Remove(overlay);
			if (manager.Children.Count == 0 && manager.Parent is OverlayLayer layer)
				layer.Children.Remove(manager);
		}
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize) {
		foreach (var child in this.Children)
			child.Measure(availableSize);
		return availableSize;
	}

	/// <summary>
	/// Shows an overlay centred over the content of the specified <see cref="TopLevel"/>.
	/// </summary>
	/// <param name="topLevel">The <see cref="TopLevel"/>.</param>
	/// <param name="overlay">The overlay.</param>
	/// <exception cref="InvalidOperationException">The <see cref="TopLevel"/> has no overlay layer.</exception>
	public static void Show(TopLevel topLevel, Control overlay) {
		if (!TryFind(topLevel, out var manager)) {
			var layer = OverlayLayer.GetOverlayLayer(topLevel)
				?? throw new InvalidOperationException("The TopLevel has no overlay layer.");
			manager = new WindowOverlayManager();
			layer.Children.Add(manager);
		}
		manager.Children.Add(overlay);
	}

	/// <summary>
	/// Finds the <see cref="WindowOverlayManager"/> of the specified <see cref="TopLevel"/>, which exists while it shows overlays.
	/// </summary>
	/// <param name="topLevel">The <see cref="TopLevel"/>.</param>
	/// <param name="manager">The <see cref="WindowOverlayManager"/> that was found.</param>
	/// <returns><see langword="true"/> if one was found; otherwise, <see langword="false"/>.</returns>
	public static bool TryFind(TopLevel? topLevel, [NotNullWhen(true)] out WindowOverlayManager? manager) {
		manager = topLevel is null ? null : OverlayLayer.GetOverlayLayer(topLevel)?.Children.OfType<WindowOverlayManager>().FirstOrDefault();
		return manager is not null;
	}

	#endregion

}
