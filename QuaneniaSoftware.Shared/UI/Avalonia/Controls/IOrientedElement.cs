using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents an element that lays out along an orientation.
/// </summary>
public interface IOrientedElement {

	/// <summary>
	/// Gets the orientation along which the element lays out.
	/// </summary>
	Orientation Orientation { get; }

}
