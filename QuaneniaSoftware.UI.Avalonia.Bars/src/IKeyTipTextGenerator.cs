namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members that generate key tip texts.
/// </summary>
public interface IKeyTipTextGenerator {
	/// <summary>
	/// Returns a key tip text for the specified label, if any.
	/// </summary>
	/// <param name="label">The label.</param>
	/// <returns>The key tip text, or <see langword="null"/>.</returns>
	string? FromLabel(string? label);
}
