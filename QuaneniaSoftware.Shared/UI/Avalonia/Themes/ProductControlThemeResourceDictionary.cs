using System.Reflection;

namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Represents the control themes of a product that chooses none by a theme definition.
/// </summary>
internal sealed class ProductControlThemeResourceDictionary : ControlThemeResourceDictionaryBase {

	/// <summary>
	/// Initializes a new instance of the <see cref="ProductControlThemeResourceDictionary"/> class.
	/// </summary>
	/// <param name="assembly">The product assembly.</param>
	public ProductControlThemeResourceDictionary(Assembly assembly) : base(assembly) {
	}

}
