namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Specifies how an <see cref="AvatarGroup"/> shows the items that do not fit.
/// </summary>
public enum AvatarGroupOverflowKind {

	/// <summary>An overflow button shows them in a popup.</summary>
	Popup,

	/// <summary>They are clipped.</summary>
	Clip,

}
