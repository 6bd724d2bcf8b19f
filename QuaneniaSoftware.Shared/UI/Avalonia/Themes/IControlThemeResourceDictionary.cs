using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Represents the resources that hold the control themes of one product, which a <see cref="ModernTheme"/> merges.
/// </summary>
public interface IControlThemeResourceDictionary : IResourceProvider {
}
