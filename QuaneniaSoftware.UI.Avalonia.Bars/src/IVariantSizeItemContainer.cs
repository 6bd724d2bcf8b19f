namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the members of a container that sets the variant sizes of its items so that they fit.
/// </summary>
public interface IVariantSizeItemContainer {
	/// <summary>
	/// Sets the variant sizes of the items so that they fit the available size, measuring them.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The desired size of the items.</returns>
	global::Avalonia.Size ApplyVariantSizing(global::Avalonia.Size availableSize);
}
