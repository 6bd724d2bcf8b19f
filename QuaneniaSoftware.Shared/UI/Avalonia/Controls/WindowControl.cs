using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Templates;
using Avalonia.VisualTree;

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
	/// Identifies the <see cref="Icon"/> property.
	/// </summary>
	public static readonly StyledProperty<object?> IconProperty =
		AvaloniaProperty.Register<WindowControl, object?>(nameof(Icon));

	/// <summary>
	/// Identifies the <see cref="IconTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> IconTemplateProperty =
		AvaloniaProperty.Register<WindowControl, IDataTemplate?>(nameof(IconTemplate));

	/// <summary>
	/// Identifies the <see cref="IsCloseButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCloseButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsCloseButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsMaximizeButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMaximizeButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsMaximizeButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsMaximizedFrameVisible"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMaximizedFrameVisibleProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsMaximizedFrameVisible));

	/// <summary>
	/// Identifies the <see cref="IsMinimizeButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMinimizeButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsMinimizeButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsRestoreButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsRestoreButtonAllowedProperty =
		AvaloniaProperty.Register<WindowControl, bool>(nameof(IsRestoreButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="RestoredBounds"/> property.
	/// </summary>
	public static readonly StyledProperty<Rect> RestoredBoundsProperty =
		AvaloniaProperty.Register<WindowControl, Rect>(nameof(RestoredBounds));

	/// <summary>
	/// Identifies the <see cref="WindowState"/> property.
	/// </summary>
	public static readonly StyledProperty<WindowState> WindowStateProperty =
		AvaloniaProperty.Register<WindowControl, WindowState>(nameof(WindowState));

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

	/// <summary>Gets or sets the icon.</summary>
	public object? Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }

	/// <summary>Gets or sets the template of the icon.</summary>
	public IDataTemplate? IconTemplate { get => GetValue(IconTemplateProperty); set => SetValue(IconTemplateProperty, value); }

	/// <summary>Gets or sets whether the close button is allowed.</summary>
	public bool IsCloseButtonAllowed { get => GetValue(IsCloseButtonAllowedProperty); set => SetValue(IsCloseButtonAllowedProperty, value); }

	/// <summary>Gets or sets whether the maximize button is allowed.</summary>
	public bool IsMaximizeButtonAllowed { get => GetValue(IsMaximizeButtonAllowedProperty); set => SetValue(IsMaximizeButtonAllowedProperty, value); }

	/// <summary>Gets or sets whether a maximized window keeps its frame.</summary>
	public bool IsMaximizedFrameVisible { get => GetValue(IsMaximizedFrameVisibleProperty); set => SetValue(IsMaximizedFrameVisibleProperty, value); }

	/// <summary>Gets or sets whether the minimize button is allowed.</summary>
	public bool IsMinimizeButtonAllowed { get => GetValue(IsMinimizeButtonAllowedProperty); set => SetValue(IsMinimizeButtonAllowedProperty, value); }

	/// <summary>Gets or sets whether the restore button is allowed.</summary>
	public bool IsRestoreButtonAllowed { get => GetValue(IsRestoreButtonAllowedProperty); set => SetValue(IsRestoreButtonAllowedProperty, value); }

	/// <summary>Gets the bounds of the window within its parent.</summary>
	public Rect LayoutBounds => Bounds;

	/// <summary>Gets or sets the bounds of the window when it is neither minimized nor maximized.</summary>
	public Rect RestoredBounds { get => GetValue(RestoredBoundsProperty); set => SetValue(RestoredBoundsProperty, value); }

	/// <summary>Gets or sets the window state.</summary>
	public WindowState WindowState { get => GetValue(WindowStateProperty); set => SetValue(WindowStateProperty, value); }

	#endregion

	#region Methods

	/// <summary>Activates the window by giving it focus.</summary>
	/// <returns><c>true</c> if the window holds the focus.</returns>
	public virtual bool Activate() => Focus() || IsKeyboardFocusWithin;

	/// <summary>Gets the element relative to which pointer locations are measured when the window moves.</summary>
	protected virtual Visual? GetParentElementForRelativePointerLocation() => this.GetVisualParent();

	/// <summary>Called when the menu of the title bar opens.</summary>
	protected virtual void OnTitleBarMenuOpening(MenuEventArgs e) {
	}

	#endregion

}
