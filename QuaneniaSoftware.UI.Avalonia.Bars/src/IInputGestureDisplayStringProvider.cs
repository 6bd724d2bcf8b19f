namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members that return the text shown for an input gesture.
/// </summary>
public interface IInputGestureDisplayStringProvider {
	/// <summary>
	/// Returns the text shown for the input gesture of the specified source.
	/// </summary>
	/// <param name="source">The input gesture, or an object that has one.</param>
	/// <returns>The text, or <see langword="null"/>.</returns>
	string? GetDisplayString(object? source);
}
