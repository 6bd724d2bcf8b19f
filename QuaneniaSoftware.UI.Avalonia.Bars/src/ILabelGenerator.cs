namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System.Windows.Input;

/// <summary>
/// Provides the members that generate labels for bar controls.
/// </summary>
public interface ILabelGenerator {
	/// <summary>
	/// Returns a label for the specified command, if any.
	/// </summary>
	/// <param name="command">The command.</param>
	/// <returns>The label, or <see langword="null"/>.</returns>
	string? FromCommand(ICommand? command);

	/// <summary>
	/// Returns a label for the specified key, if any.
	/// </summary>
	/// <param name="key">The key.</param>
	/// <returns>The label, or <see langword="null"/>.</returns>
	string? FromKey(string? key);
}
