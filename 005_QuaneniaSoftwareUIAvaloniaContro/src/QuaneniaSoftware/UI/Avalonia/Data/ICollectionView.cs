using System;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.Avalonia.Data;

/// <summary>
/// Provides the members of a view over a collection that groups its items into named categories and filters them; a gallery that is given
/// one as its items source shows the categories and lets the user filter by them.
/// </summary>
public interface ICollectionView : System.Collections.IEnumerable {
	/// <summary>
	/// Gets or sets the predicate that an item must fulfil to be in the view, or <see langword="null"/> for all items.
	/// </summary>
	Predicate<object>? Filter { get; set; }

	/// <summary>
	/// Gets the groups of the view, each with the items of its category.
	/// </summary>
	IEnumerable<ICollectionViewGroup> Groups { get; }

	/// <summary>
	/// Gets whether the view holds filtered items.
	/// </summary>
	bool HasFilter { get; }

	/// <summary>
	/// Gets whether the view groups its items.
	/// </summary>
	bool HasGroups { get; }

	/// <summary>
	/// Returns the names of the groups.
	/// </summary>
	/// <param name="includeEmptyGroups">Whether the names of groups whose items are all filtered out are included.</param>
	/// <returns>The names of the groups.</returns>
	IEnumerable<string> GetGroupNames(bool includeEmptyGroups);

	/// <summary>
	/// Returns the name of the group of the specified item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <returns>The name of the group, or <see langword="null"/> if the item is in none.</returns>
	string? ResolveGroupName(object item);

	/// <summary>
	/// Applies the <see cref="Filter"/> again.
	/// </summary>
	void Refresh();
}
