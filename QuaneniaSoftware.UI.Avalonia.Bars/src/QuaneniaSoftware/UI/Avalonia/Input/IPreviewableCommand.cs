using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// Provides the members of a command whose effect can be previewed before it is executed.
/// </summary>
public interface IPreviewableCommand : ICommand {
	/// <summary>
	/// Previews the effect of the command.
	/// </summary>
	/// <param name="parameter">The command parameter.</param>
	void Preview(object? parameter);

	/// <summary>
	/// Cancels the preview of the command.
	/// </summary>
	/// <param name="parameter">The command parameter.</param>
	void CancelPreview(object? parameter);
}
