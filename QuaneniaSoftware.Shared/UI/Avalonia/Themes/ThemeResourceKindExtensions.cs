namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Provides extension methods for <see cref="ThemeResourceKind"/>.
/// </summary>
public static class ThemeResourceKindExtensions {

	/// <summary>
	/// Returns the key under which a theme holds the resource: the name of the kind, e.g. <c>SmallIconSize</c>.
	/// </summary>
	/// <param name="kind">The resource kind.</param>
	/// <returns>The resource key.</returns>
	public static object ToResourceKey(this ThemeResourceKind kind) => kind.ToString();

}
