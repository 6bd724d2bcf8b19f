namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Diagnostics;
using global::Avalonia.Controls.Primitives;

/// <summary>
/// Represents a tooltip with a header above its content and an optional footer below it, shown for bar controls.
/// </summary>
public class ScreenTip : ToolTip {
	private readonly bool isImplicit;

	/// <summary>Identifies the <see cref="Footer"/> property.</summary>
	public static readonly StyledProperty<object?> FooterProperty = AvaloniaProperty.Register<ScreenTip, object?>(nameof(Footer));

	/// <summary>Identifies the <see cref="Header"/> property.</summary>
	public static readonly StyledProperty<object?> HeaderProperty = AvaloniaProperty.Register<ScreenTip, object?>(nameof(Header));

	/// <summary>
	/// Initializes a new instance of the <see cref="ScreenTip"/> class.
	/// </summary>
	public ScreenTip() : this(false) {
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ScreenTip"/> class.
	/// </summary>
	/// <param name="isImplicit">Whether the screen tip is created implicitly from the label and tooltip of a control.</param>
	public ScreenTip(bool isImplicit) {
		this.isImplicit = isImplicit;
		((IPopupHostProvider)this).PopupHostChanged += this.OnPopupHostChanged;
	}

	/// <summary>
	/// Gets or sets the footer, shown below the content.
	/// </summary>
	public object? Footer {
		get => this.GetValue(FooterProperty);
		set => this.SetValue(FooterProperty, value);
	}

	/// <summary>
	/// Gets or sets the header, shown above the content.
	/// </summary>
	public object? Header {
		get => this.GetValue(HeaderProperty);
		set => this.SetValue(HeaderProperty, value);
	}

	/// <summary>
	/// Returns whether the screen tip was created implicitly and shows nothing but the specified header text.
	/// </summary>
	/// <param name="text">The header text.</param>
	/// <returns><see langword="true"/> if the screen tip only repeats the text; otherwise, <see langword="false"/>.</returns>
	public bool IsImplicitlyCreatedWithHeaderText(string? text)
		=> this.isImplicit && (this.Content is null) && (this.Footer is null) && (this.Header as string == text);

	/// <summary>
	/// Makes the screen tip the current one of the <see cref="ScreenTipService"/> while it is open.
	/// </summary>
	/// <param name="host">The popup host that shows the screen tip, or <see langword="null"/> when it closed.</param>
	private void OnPopupHostChanged(IPopupHost? host) {
		if (host is not null)
			ScreenTipService.Current.UpdateCurrentScreenTip(this, (this.Parent as Popup)?.PlacementTarget);
		else if (ReferenceEquals(ScreenTipService.Current.CurrentScreenTip, this))
			ScreenTipService.Current.UpdateCurrentScreenTip();
	}
}
