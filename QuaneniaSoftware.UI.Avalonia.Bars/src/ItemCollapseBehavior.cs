namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies whether an item may be collapsed.
/// </summary>
public enum ItemCollapseBehavior {
	/// <summary>The item is collapsed when its container needs the room.</summary>
	Default,

	/// <summary>The item is never collapsed.</summary>
	Never,

	/// <summary>The item is always collapsed.</summary>
	Always
}
