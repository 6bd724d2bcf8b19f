using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Templates;

/// <summary>
/// Represents an object that chooses the data template of an item.
/// </summary>
public interface IDataTemplateSelector {

	/// <summary>
	/// Returns the data template of the specified item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="container">The container that shows the item.</param>
	/// <returns>The template, or <see langword="null"/> to use none.</returns>
	IDataTemplate? SelectTemplate(object? item, Control container);

}
