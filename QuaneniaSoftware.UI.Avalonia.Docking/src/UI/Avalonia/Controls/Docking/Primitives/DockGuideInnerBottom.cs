using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents the bottom inner guide that can be used in a drag operation.
/// </summary>
public class DockGuideInnerBottom : DockGuideBase
{
	/// <summary>
	/// Gets a value indicating whether the guide represents an inner guide.
	/// </summary>
	/// <value>
	/// <c>true</c> if the guide represents an inner guide; otherwise, <c>false</c>.
	/// </value>
	public override bool IsInner => true;

	/// <summary>
	/// Gets a value indicating whether the guide represents an outer guide of a specific side.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the guide represents an outer guide of a specific side; otherwise, <c>false</c>.
	/// </returns>
	public override Dock? Side => Dock.Bottom;
}
