using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a window-like frame drawn inside a <see cref="TopLevel"/>: an optional title bar with a title, and a shadow.
/// </summary>
[TemplatePart("PART_TitleBar", typeof(Control))]
public class WindowControl : ContentControl {

	#region Properties

	/// <summary>
	/// Identifies the <see cref="CanResize"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanResizeProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(CanResize));

	/// <summary>
	/// Identifies the <see cref="HasTitleBar"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> HasTitleBarProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(HasTitleBar), true);

	/// <summary>
	/// Identifies the <see cref="IsShadowEnabled"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsShadowEnabledProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsShadowEnabled));

	/// <summary>
	/// Identifies the <see cref="Title"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		AvaloniaProperty.Register<WindowControl, string?>(nameof(Title));

	/// <summary>
	/// Gets or sets a value indicating whether the size of the window may be changed; while it may, its owner sizes it.
	/// </summary>
	public bool CanResize {
		get => GetValue(CanResizeProperty);
		set => SetValue(CanResizeProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the title bar is shown.
	/// </summary>
	public bool HasTitleBar {
		get => GetValue(HasTitleBarProperty);
		set => SetValue(HasTitleBarProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the window casts a shadow.
	/// </summary>
	public bool IsShadowEnabled {
		get => GetValue(IsShadowEnabledProperty);
		set => SetValue(IsShadowEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	public string? Title {
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	#endregion

}
