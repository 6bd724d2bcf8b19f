namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;

/// <summary>
/// Hosts a <see cref="UserPromptControl"/> that is shown as an overlay, in a <see cref="WindowControl"/> with an optional title.
/// </summary>
[TemplatePart("PART_WindowControl", typeof(WindowControl))]
public class UserPromptOverlayHost : ContentControl {

	/// <summary>
	/// Identifies the <see cref="Title"/> property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		AvaloniaProperty.Register<UserPromptOverlayHost, string?>(nameof(Title));

	/// <summary>
	/// Initializes a new instance of the <see cref="UserPromptOverlayHost"/> class.
	/// </summary>
	/// <param name="userPromptControl">The prompt to host.</param>
	/// <param name="title">The title, or <see langword="null"/> to show no title bar.</param>
	public UserPromptOverlayHost(UserPromptControl userPromptControl, string? title) {
		this.Content = userPromptControl;
		this.Title = title;
	}

	/// <summary>
	/// Gets or sets the title.
	/// </summary>
	public string? Title {
		get => GetValue(TitleProperty);
		set => SetValue(TitleProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="WindowControl"/> of the template, once the template is applied.
	/// </summary>
	internal WindowControl? WindowControlInternal { get; private set; }

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		this.WindowControlInternal = e.NameScope.Find<WindowControl>("PART_WindowControl");
	}

}
