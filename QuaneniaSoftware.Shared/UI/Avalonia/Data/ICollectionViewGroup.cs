using System.Collections;

namespace QuaneniaSoftware.UI.Avalonia.Data;

/// <summary>
/// Represents a group of an <see cref="ICollectionView"/>.
/// </summary>
public interface ICollectionViewGroup {

	/// <summary>
	/// Gets the items of the group.
	/// </summary>
	IEnumerable Items { get; }

}
