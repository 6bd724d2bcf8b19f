using System.Collections;

namespace QuaneniaSoftware.UI.Avalonia.Data;

/// <summary>
/// Provides the members of a group of an <see cref="ICollectionView"/>.
/// </summary>
public interface ICollectionViewGroup {
	/// <summary>
	/// Gets the name of the group.
	/// </summary>
	string? Name { get; }

	/// <summary>
	/// Gets the items of the group that pass the filter of the view.
	/// </summary>
	IEnumerable Items { get; }
}
