using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Templates;

/// <summary>
/// Represents an object that chooses the template that builds the container of an item of an items control.
/// </summary>
public interface IItemContainerTemplateSelector {

	/// <summary>
	/// Returns the template that builds the container of the specified item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="parentItemsControl">The items control that holds the item.</param>
	/// <returns>The template, or <see langword="null"/> to use none.</returns>
	IDataTemplate? SelectTemplate(object? item, ItemsControl parentItemsControl);

}
