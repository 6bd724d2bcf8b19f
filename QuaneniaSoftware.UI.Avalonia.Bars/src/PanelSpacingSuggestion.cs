namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies around which sides of an item a panel should leave extra spacing.
/// </summary>
[System.Flags]
public enum PanelSpacingSuggestion {
	/// <summary>No extra spacing.</summary>
	None = 0,

	/// <summary>Extra spacing before the item.</summary>
	Before = 1,

	/// <summary>Extra spacing after the item.</summary>
	After = 2,

	/// <summary>Extra spacing on both sides of the item.</summary>
	Both = Before | After,

	/// <summary>The spacer on the left of the item is expanded, the same as <see cref="Before"/>.</summary>
	ExpandLeftSpacer = Before,

	/// <summary>The spacer on the right of the item is expanded, the same as <see cref="After"/>.</summary>
	ExpandRightSpacer = After
}
