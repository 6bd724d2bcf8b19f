using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.Avalonia.Data;

/// <summary>
/// Represents a view of a collection that an application supplies as items source: it can group and filter the items.
/// </summary>
public interface ICollectionView : IEnumerable {

	/// <summary>
	/// Gets or sets the predicate that an item must meet to be in the view, or <see langword="null"/> for all items.
	/// </summary>
	Predicate<object>? Filter { get; set; }

	/// <summary>
	/// Gets the groups of the view, each with its items.
	/// </summary>
	IEnumerable<ICollectionViewGroup> Groups { get; }

	/// <summary>
	/// Gets whether the view has a filter.
	/// </summary>
	bool HasFilter { get; }

	/// <summary>
	/// Gets whether the view groups its items.
	/// </summary>
	bool HasGroups { get; }

	/// <summary>
	/// Returns the names of the groups.
	/// </summary>
	/// <param name="includeFilteredItems">Whether the groups of items that the filter excludes are included.</param>
	/// <returns>The group names.</returns>
	IEnumerable<string> GetGroupNames(bool includeFilteredItems);

	/// <summary>
	/// Refreshes the view, e.g. after the filter changed.
	/// </summary>
	void Refresh();

	/// <summary>
	/// Returns the name of the group of the specified item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <returns>The group name, or <see langword="null"/> if the item is in no group.</returns>
	string? ResolveGroupName(object item);

}
