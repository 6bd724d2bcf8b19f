using System.Globalization;
using System.Resources;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// Provides the base class of the string resource classes of the products.
/// </summary>
public abstract class SRBase {

	/// <summary>
	/// Gets the resource manager that holds the strings.
	/// </summary>
	public abstract ResourceManager ResourceManager { get; }

	/// <summary>
	/// Gets the string of the specified name for the current UI culture, formatted with the specified arguments.
	/// </summary>
	/// <param name="name">The name of the string.</param>
	/// <param name="args">The arguments used to format the string.</param>
	/// <returns>The string, or <paramref name="name"/> if the resources hold no such string.</returns>
	public string GetStringCore(string name, params object?[]? args) {
		var text = ResourceManager.GetString(name, CultureInfo.CurrentUICulture) ?? name;
		return (args is { Length: > 0 }) ? string.Format(CultureInfo.CurrentCulture, text, args) : text;
	}

}
