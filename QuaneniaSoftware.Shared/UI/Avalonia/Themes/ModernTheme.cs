using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Avalonia.Styling;
using Avalonia.Threading;
using QuaneniaSoftware.Properties;

namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Represents the theme that an application adds to its styles to get the control themes of the products.
/// </summary>
/// <remarks>
/// The theme gathers the control themes of each product assembly that is or gets loaded, through the <see cref="UIAssemblyInfoBase"/>
/// of the product (its <c>AssemblyInfo.Instance</c>), which creates them for the <see cref="Definition"/> of this theme;
/// the control themes of the shared controls come first.
/// </remarks>
public class ModernTheme : Styles {

	private static readonly string sharedAssemblyName = typeof(ModernTheme).Assembly.GetName().Name!;
	private readonly List<UIAssemblyInfoBase> products = new();
	private readonly ProductControlThemeResourceDictionary sharedControlThemes = new(typeof(ModernTheme).Assembly);
	private ThemeDefinition? definition;

	/// <summary>
	/// Initializes a new instance of the <see cref="ModernTheme"/> class.
	/// </summary>
	public ModernTheme() {
		Resources.MergedDictionaries.Add(sharedControlThemes);
		AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
		foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			AddProduct(assembly);
	}

	#region Properties

	/// <summary>
	/// Gets or sets the aspects from which the control themes are chosen; <see langword="null"/> for the defaults.
	/// </summary>
	public ThemeDefinition? Definition {
		get => definition;
		set {
			definition = value;
			Resources.MergedDictionaries.Clear();
			Resources.MergedDictionaries.Add(sharedControlThemes);
			foreach (var product in products)
				AddControlThemes(product);
		}
	}

	#endregion

	#region Methods

	private void AddControlThemes(UIAssemblyInfoBase product) {
		if (product.CreateControlThemes(this) is { } controlThemes)
			Resources.MergedDictionaries.Add(controlThemes);
	}

	private void AddProduct(Assembly assembly) {
		if (assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(n => n.Name == sharedAssemblyName))
			return;

		Type?[] types;
		try {
			types = assembly.GetTypes();
		}
		catch (ReflectionTypeLoadException ex) {
			types = ex.Types;
		}

		foreach (var type in types) {
			if ((type is { IsAbstract: false }) && type.IsSubclassOf(typeof(UIAssemblyInfoBase))
				&& (type.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) is UIAssemblyInfoBase product)
				&& !products.Contains(product)) {
				products.Add(product);
				AddControlThemes(product);
			}
		}
	}

	private void OnAssemblyLoad(object? sender, AssemblyLoadEventArgs args) {
		var assembly = args.LoadedAssembly;
		if (Dispatcher.UIThread.CheckAccess())
			AddProduct(assembly);
		else
			Dispatcher.UIThread.Post(() => AddProduct(assembly));
	}

	#endregion

}
