namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Platform;

/// <summary>
/// Represents a title bar drawn inside a <see cref="Window"/>, with the window's title and its caption buttons; dragging it moves the window.
/// </summary>
/// <remarks>
/// The title bar shows only where it replaces the system title bar: when the window has no system decorations,
/// or when it has extended its client area into the decorations (see <see cref="CanConfigureWindowClientArea"/>).
/// </remarks>
[TemplatePart("PART_CloseButton", typeof(Button))]
[TemplatePart("PART_MaximizeButton", typeof(Button))]
[TemplatePart("PART_MinimizeButton", typeof(Button))]
[TemplatePart("PART_RestoreButton", typeof(Button))]
public class WindowTitleBar : TemplatedControl {

	#region Properties

	/// <summary>
	/// Identifies the <see cref="CanConfigureWindowClientArea"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> CanConfigureWindowClientAreaProperty =
		AvaloniaProperty.Register<WindowTitleBar, bool>(nameof(CanConfigureWindowClientArea), true);

	/// <summary>
	/// Identifies the <see cref="IsCloseButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCloseButtonAllowedProperty =
		AvaloniaProperty.Register<WindowTitleBar, bool>(nameof(IsCloseButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsMaximizeButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMaximizeButtonAllowedProperty =
		AvaloniaProperty.Register<WindowTitleBar, bool>(nameof(IsMaximizeButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsMinimizeButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMinimizeButtonAllowedProperty =
		AvaloniaProperty.Register<WindowTitleBar, bool>(nameof(IsMinimizeButtonAllowed), true);

	/// <summary>
	/// Identifies the <see cref="IsRestoreButtonAllowed"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsRestoreButtonAllowedProperty =
		AvaloniaProperty.Register<WindowTitleBar, bool>(nameof(IsRestoreButtonAllowed), true);

	/// <summary>
	/// Gets or sets a value indicating whether the title bar may extend the client area of its window into the window decorations, in place of the system title bar.
	/// </summary>
	public bool CanConfigureWindowClientArea {
		get => GetValue(CanConfigureWindowClientAreaProperty);
		set => SetValue(CanConfigureWindowClientAreaProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the close button is shown.
	/// </summary>
	public bool IsCloseButtonAllowed {
		get => GetValue(IsCloseButtonAllowedProperty);
		set => SetValue(IsCloseButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the maximize button is shown while the window is not maximized.
	/// </summary>
	public bool IsMaximizeButtonAllowed {
		get => GetValue(IsMaximizeButtonAllowedProperty);
		set => SetValue(IsMaximizeButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the minimize button is shown.
	/// </summary>
	public bool IsMinimizeButtonAllowed {
		get => GetValue(IsMinimizeButtonAllowedProperty);
		set => SetValue(IsMinimizeButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the restore button is shown while the window is maximized.
	/// </summary>
	public bool IsRestoreButtonAllowed {
		get => GetValue(IsRestoreButtonAllowedProperty);
		set => SetValue(IsRestoreButtonAllowedProperty, value);
	}

	/// <summary>
	/// Gets the window of this title bar.
	/// </summary>
	private Window? Window => TopLevel.GetTopLevel(this) as Window;

	#endregion

	#region Methods

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		void Wire(string name, System.Action<Window> action) {
			if (e.NameScope.Find<Button>(name) is { } button)
				button.Click += (_, _) => {
					if (this.Window is { } window)
						action(window);
				};
		}
		Wire("PART_CloseButton", w => w.Close());
		Wire("PART_MaximizeButton", w => w.WindowState = WindowState.Maximized);
		Wire("PART_MinimizeButton", w => w.WindowState = WindowState.Minimized);
		Wire("PART_RestoreButton", w => w.WindowState = WindowState.Normal);
	}

	/// <inheritdoc/>
	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);

		if (this.Window is { } window) {
			if (this.CanConfigureWindowClientArea) {
				window.ExtendClientAreaChromeHints = ExtendClientAreaChromeHints.NoChrome;
				window.ExtendClientAreaTitleBarHeightHint = -1;
				window.ExtendClientAreaToDecorationsHint = true;
			}
			window.PropertyChanged += this.OnWindowPropertyChanged;
			this.UpdateIsVisible(window);
		}
	}

	/// <inheritdoc/>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnDetachedFromVisualTree(e);

		if (e.Root is Window window)
			window.PropertyChanged -= this.OnWindowPropertyChanged;
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		base.OnPointerPressed(e);

		if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && this.Window is { } window) {
			window.BeginMoveDrag(e);
			e.Handled = true;
		}
	}

	/// <summary>
	/// Shows the title bar again when the window's decorations change.
	/// </summary>
	private void OnWindowPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
		if (sender is Window window && (e.Property == Window.IsExtendedIntoWindowDecorationsProperty || e.Property == Window.SystemDecorationsProperty))
			this.UpdateIsVisible(window);
	}

	/// <summary>
	/// Shows the title bar where it replaces the system title bar.
	/// </summary>
	private void UpdateIsVisible(Window window)
		=> this.IsVisible = window.IsExtendedIntoWindowDecorations || window.SystemDecorations == SystemDecorations.None;

	#endregion

}
