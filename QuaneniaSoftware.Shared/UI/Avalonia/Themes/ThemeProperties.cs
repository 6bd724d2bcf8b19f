using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Themes;

/// <summary>
/// Provides the attached properties that the control themes read.
/// </summary>
public static class ThemeProperties {

	/// <summary>
	/// Identifies the inherited <c>IsActive</c> attached property: whether the element is shown as in an active window. The default is <see langword="true"/>.
	/// </summary>
	public static readonly AttachedProperty<bool> IsActiveProperty =
		global::Avalonia.AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("IsActive", typeof(ThemeProperties), true, inherits: true);

	/// <summary>
	/// Identifies the inherited <c>IsAnimationEnabled</c> attached property: whether the element animates its changes. The default is <see langword="true"/>.
	/// </summary>
	public static readonly AttachedProperty<bool> IsAnimationEnabledProperty =
		global::Avalonia.AvaloniaProperty.RegisterAttached<AvaloniaObject, bool>("IsAnimationEnabled", typeof(ThemeProperties), true, inherits: true);

}
