using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>
/// Represents a special panel that provides a logical inline arrangement/order of Avatar controls in the Overflow popup.
/// </summary>
public class AvatarGroupOverflowPanel : Panel, IOrientedElement {
	/// <summary>
	/// Identifies the <c>Orientation</c> avalonia property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<AvatarGroupOverflowPanel, Orientation>(nameof(Orientation));

	/// <summary>
	/// Gets the orientation that affects child arrangement.
	/// </summary>
	public Orientation Orientation => GetValue(OrientationProperty);


	/// <summary>
	/// Positions the child controls and determines the size of the panel.
	/// </summary>
	/// <returns>
	/// The actual computed size that the object took for the arrange pass.
	/// </returns>
	/// <param name="finalSize">The final arrange size.</param>
	protected override Size ArrangeOverride(Size finalSize) {
		var offset = 0.0;
		var panelAscent = this.GetSizeAscent(finalSize);
		var index = 0;
		foreach (var c in Children.Where(c => c.IsVisible)) {
			var childExtent = this.GetSizeExtent(c.DesiredSize);
			var childAscent = this.GetSizeAscent(c.DesiredSize);
			if (index > 0)
				offset -= childExtent * OverlapPercentage;
			c.Arrange(this.CreateRect(offset, (panelAscent - childAscent) / 2, childExtent, childAscent));
			offset += childExtent;
			index++;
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
		var itemLength = ItemLength;
		var measureSize = new Size(itemLength, itemLength);
		var availableExtentSize = this.GetSizeExtent(availableSize);
		var children = Children.Where(c => c.IsVisible).ToArray();
		for (var i = 0; i < children.Length; i++) {
			var c = children[i];
			c.Measure(measureSize);
			var childExtent = this.GetSizeExtent(c.DesiredSize);
			var childAscent = this.GetSizeAscent(c.DesiredSize);
			if (i > 0)
				offset -= childExtent * OverlapPercentage;
			offset += childExtent;
			maxAscent = Math.Max(maxAscent, childAscent);
		}
		return this.CreateSize(offset, maxAscent);
	}


	private AvatarGroup? ItemsControl => TemplatedParent as AvatarGroup;


	private double ItemLength => ItemsControl?.ItemLength ?? AvatarGroup.ItemLengthProperty.GetDefaultValue(typeof(AvatarGroup));

	private double OverlapPercentage => ItemsControl?.OverlapPercentage ?? AvatarGroup.OverlapPercentageProperty.GetDefaultValue(typeof(AvatarGroup));
}
