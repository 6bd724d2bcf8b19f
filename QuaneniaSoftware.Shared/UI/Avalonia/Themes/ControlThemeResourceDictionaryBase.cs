using System;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Themes.Generation;

namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Provides the base class of the resource dictionaries that hold the control themes of one product.
/// </summary>
/// <remarks>
/// The dictionary merges the <c>Themes/ControlThemes.axaml</c> resource dictionary of the product assembly, if there is one;
/// it holds the control themes, those chosen by a <see cref="ControlThemeKind"/> under the name of the kind as key.
/// </remarks>
public abstract class ControlThemeResourceDictionaryBase : ResourceDictionary, IControlThemeResourceDictionary {

	/// <summary>
	/// Initializes a new instance of the <see cref="ControlThemeResourceDictionaryBase"/> class with the control themes of the assembly of the derived type.
	/// </summary>
	protected ControlThemeResourceDictionaryBase() : this(null) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ControlThemeResourceDictionaryBase"/> class with the control themes of the specified assembly.
	/// </summary>
	/// <param name="assembly">The product assembly, or <see langword="null"/> for that of the derived type.</param>
	private protected ControlThemeResourceDictionaryBase(Assembly? assembly) {
		// Compiled XAML is no asset that AssetLoader sees, so the loader itself tells whether the file is there.
		try {
			MergedDictionaries.Add((IResourceProvider)AvaloniaXamlLoader.Load(GetControlThemesUri(assembly ?? GetType().Assembly)));
		}
		catch (XamlLoadException) {
		}
	}

	#region Methods

	/// <summary>
	/// Makes the control theme of the specified kind the theme of the controls of the specified type.
	/// </summary>
	/// <param name="owner">The theme that gathers the control themes.</param>
	/// <param name="controlType">The type of the controls.</param>
	/// <param name="kind">The kind of control theme, whose name is the key of the theme in the product's control themes.</param>
	protected void AddControlTheme(ModernTheme owner, Type controlType, ControlThemeKind kind) {
		if (TryGetResource(kind.ToString(), null, out var value) && (value is ControlTheme theme))
			this[controlType] = theme;
	}

	private static Uri GetControlThemesUri(Assembly assembly) => new($"avares://{assembly.GetName().Name}/Themes/ControlThemes.axaml");

	#endregion

}
