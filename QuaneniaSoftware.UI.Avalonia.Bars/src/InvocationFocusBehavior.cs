namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Specifies where the keyboard focus goes after an item is invoked.
/// </summary>
public enum InvocationFocusBehavior {
	/// <summary>The focus returns to the main focus scope.</summary>
	Default,

	/// <summary>The focus moves to the invoked item.</summary>
	Self,

	/// <summary>The focus is left where it is.</summary>
	None
}
