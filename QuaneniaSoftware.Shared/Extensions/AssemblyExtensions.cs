using System.Reflection;

namespace QuaneniaSoftware.Extensions;

/// <summary>
/// Provides extension methods for <see cref="Assembly"/>.
/// </summary>
public static class AssemblyExtensions {

	/// <summary>
	/// Returns the title that the assembly's metadata gives.
	/// </summary>
	/// <param name="assembly">The assembly.</param>
	/// <returns>The value of the <see cref="AssemblyTitleAttribute"/>, or <see langword="null"/> if it has none.</returns>
	public static string? GetTitleMetadata(this Assembly assembly) => assembly.GetCustomAttribute<AssemblyTitleAttribute>()?.Title;

}
