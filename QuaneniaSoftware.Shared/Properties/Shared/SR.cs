using System.Resources;

namespace QuaneniaSoftware.Properties.Shared;

/// <summary>
/// Provides the localized strings that the products share.
/// </summary>
public sealed class SR : SRBase {

	private static readonly ResourceManager resourceManager = new("QuaneniaSoftware.Properties.Shared.Resources", typeof(SR).Assembly);
	private static readonly SR instance = new();

	private SR() {
	}

	/// <inheritdoc/>
	public override ResourceManager ResourceManager => resourceManager;

	/// <summary>
	/// Gets the localized string of the specified name, formatted with the specified arguments.
	/// </summary>
	/// <param name="name">The name of the string.</param>
	/// <param name="args">The arguments used to format the string.</param>
	/// <returns>The localized string.</returns>
	public static string GetString(SRName name, params object?[] args) => instance.GetStringCore(name.ToString(), args);

}
