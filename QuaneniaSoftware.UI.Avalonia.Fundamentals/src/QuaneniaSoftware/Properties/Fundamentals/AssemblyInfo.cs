namespace QuaneniaSoftware.Properties.Fundamentals;

using QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Provides information about this assembly.
/// </summary>
public sealed class AssemblyInfo : UIAssemblyInfoBase {

	private static AssemblyInfo? instance;

	/// <summary>
	/// Initializes a new <see cref="AssemblyInfo"/> instance.
	/// </summary>
	private AssemblyInfo() {
	}

	/// <summary>
	/// Gets the single instance of the <see cref="AssemblyInfo"/> class.
	/// </summary>
	public static AssemblyInfo Instance => instance ??= new AssemblyInfo();

	/// <inheritdoc/>
	public sealed override int ProductId => 1024;

	/// <inheritdoc/>
	protected override IControlThemeResourceDictionary CreateControlThemeResourceDictionary(ModernTheme owner) {
		return new FundamentalsThemeResourceDictionary(owner);
	}

}
