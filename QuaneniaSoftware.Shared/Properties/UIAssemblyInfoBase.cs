using System.Reflection;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace QuaneniaSoftware.Properties;

/// <summary>
/// Provides the information that each product assembly gives about itself: its product ID, its licence check and its control themes.
/// </summary>
public abstract class UIAssemblyInfoBase {

	private static readonly Logger logger = LoggerFactory.DefaultInstance.CreateLogger<UIAssemblyInfoBase>();
	private bool isMissingLicenseReported;

	/// <summary>
	/// Initializes a new instance of the <see cref="UIAssemblyInfoBase"/> class.
	/// </summary>
	protected UIAssemblyInfoBase() {
	}

	#region Properties

	/// <summary>
	/// Gets the product ID.
	/// </summary>
	/// <value>A numerical ID that uniquely identifies this product within the product line.</value>
	public abstract int ProductId { get; }

	/// <summary>
	/// Gets the title of the product assembly.
	/// </summary>
	private string ProductTitle => GetType().Assembly.GetTitleMetadata() ?? GetType().Assembly.GetName().Name ?? GetType().FullName!;

	#endregion

	#region Methods

	/// <summary>
	/// Creates the resource dictionary that holds the control themes of this product for the specified theme.
	/// </summary>
	/// <param name="owner">The theme that gathers the control themes.</param>
	/// <returns>
	/// The control themes of this product; by default those of the <c>Themes/ControlThemes.axaml</c> resource of the product assembly, if it has one, or none.
	/// </returns>
	protected virtual IControlThemeResourceDictionary? CreateControlThemeResourceDictionary(ModernTheme owner)
		=> new ProductControlThemeResourceDictionary(GetType().Assembly);

	/// <summary>
	/// Creates the control themes of this product for the specified theme.
	/// </summary>
	/// <param name="owner">The theme that gathers the control themes.</param>
	/// <returns>The control themes, or <see langword="null"/> if the product has none.</returns>
	internal IControlThemeResourceDictionary? CreateControlThemes(ModernTheme owner) => CreateControlThemeResourceDictionary(owner);

	/// <summary>
	/// Checks the licence of this product for the specified object, which is being created.
	/// </summary>
	/// <param name="instance">The object that uses the product.</param>
	/// <remarks>
	/// No licence is shipped with or made for this product, so none is found.
	/// The missing licence is reported once per product through the <see cref="Logger"/>; the check does not throw, so the caller goes on.
	/// </remarks>
	public void ValidateLicense(object instance) {
		lock (this) {
			if (isMissingLicenseReported)
				return;
			isMissingLicenseReported = true;
		}
		logger.LogWarning($"No licence was found for product {ProductId} ({ProductTitle}); {instance?.GetType().Name} is used unlicensed.");
	}

	#endregion

}
