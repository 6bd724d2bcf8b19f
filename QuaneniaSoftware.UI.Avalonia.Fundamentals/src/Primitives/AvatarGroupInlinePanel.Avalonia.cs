using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a special panel that provides a logical inline arrangement/order of inline Avatar controls.
/// </summary>
/// <remarks>
/// This panel functions similarly to <see cref="StackPanel"/> in that it allows the primary axis of arrangement to be configured.
/// However, it only allows simplified inline placement of child elements.
/// </remarks>
public class AvatarGroupInlinePanel : Panel, IOrientedElement {
	/// <summary>
	/// Identifies the <c>Orientation</c> avalonia property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<AvatarGroupInlinePanel, Orientation>(nameof(Orientation));

	/// <summary>
	/// Gets the orientation that affects child arrangement.
	/// </summary>
	public Orientation Orientation => GetValue(OrientationProperty);

	/// <summary>
	/// Positions the child controls and determines the size of the panel.
	/// </summary>
	/// <param name="finalSize">The final arrange size.</param>
	/// <returns>
	/// The actual computed size that the object took for the arrange pass.
	/// </returns>
	protected override Size ArrangeOverride(Size finalSize) {
		var offset = 0.0;
		var panelAscent = this.GetSizeAscent(finalSize);
		foreach (var c in Children.Where(c => c.IsVisible)) {
			var childExtent = this.GetSizeExtent(c.DesiredSize);
			var childAscent = this.GetSizeAscent(c.DesiredSize);
			c.Arrange(this.CreateRect(offset, (panelAscent - childAscent) / 2, childExtent, childAscent));
			offset += childExtent;
		}
		return this.CreateSize(offset, panelAscent);
	}

	/// <summary>
	/// Measures the control.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The measured size of the control.</returns>
	protected override Size MeasureOverride(Size availableSize) {
		var offset = 0.0;
		var maxAscent = 0.0;
		foreach (var c in Children.Where(c => c.IsVisible)) {
			c.Measure(availableSize);
			var childExtent = this.GetSizeExtent(c.DesiredSize);
			var childAscent = this.GetSizeAscent(c.DesiredSize);
			offset += childExtent;
			maxAscent = Math.Max(maxAscent, childAscent);
		}
		return this.CreateSize(offset, maxAscent);
	}
}
