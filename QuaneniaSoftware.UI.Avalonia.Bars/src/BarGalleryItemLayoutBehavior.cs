namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies how an item is laid out in a menu gallery.
/// </summary>
public enum BarGalleryItemLayoutBehavior {
	/// <summary>The item is placed in the grid of gallery items.</summary>
	Default,

	/// <summary>The item takes a full row, like a menu item.</summary>
	MenuItem,

	/// <summary>The item starts a new row.</summary>
	GroupStart
}
