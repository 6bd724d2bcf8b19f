namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Controls;

/// <summary>
/// Overrides the size computation to account for <see cref="Ribbon.ItemsPresenterMinHeight"/> in
/// <see cref="RibbonTab"/> items.
/// </summary>
[ToolboxItem(false)]
public class RibbonPanel : Panel {
	private Ribbon? Ribbon => this.TemplatedParent as Ribbon;

	/// <summary>
	/// Returns the size that this element computes for element layout, taking into account sizing
	/// properties such as <see cref="Layoutable.Width"/> along with any size constraints provided by the
	/// <paramref name="availableSize"/>.
	/// </summary>
	/// <param name="availableSize">The available size that was given by the parent control.</param>
	/// <returns>The size this element computes for element layout.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		var size = base.MeasureOverride(availableSize);
		if (this.Ribbon is {} ribbon)
			size = size.WithHeight(Math.Max(size.Height, ribbon.ItemsPresenterMinHeight));
		
		return size;
	}
}
