namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System;
using global::Avalonia;
using global::Avalonia.Controls;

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

	/// <inheritdoc/>
	protected override Type StyleKeyOverride => typeof(ToolTip);

	/// <summary>
	/// Returns whether the screen tip was created implicitly and shows nothing but the specified header text.
	/// </summary>
	/// <param name="text">The header text.</param>
	/// <returns><see langword="true"/> if the screen tip only repeats the text; otherwise, <see langword="false"/>.</returns>
	public bool IsImplicitlyCreatedWithHeaderText(string? text)
		=> this.isImplicit && (this.Content is null) && (this.Footer is null) && (this.Header as string == text);
}
