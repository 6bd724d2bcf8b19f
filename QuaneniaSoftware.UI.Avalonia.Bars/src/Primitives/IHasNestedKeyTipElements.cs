namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using global::Avalonia.Input;

/// <summary>
/// Provides the members of a control whose key tips lead into a nested key tip scope, such as a popup.
/// </summary>
public interface IHasNestedKeyTipElements {
	/// <summary>
	/// Returns the element that serves as the nested key tip scope.
	/// </summary>
	/// <returns>The nested key tip scope, or <see langword="null"/> if there is none.</returns>
	InputElement? GetNestedKeyTipScope();
}
