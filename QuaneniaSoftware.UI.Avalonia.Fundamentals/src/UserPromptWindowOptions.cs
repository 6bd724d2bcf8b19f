using System;

using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Configuration options for the provided <see cref="UserPromptWindow" />.
/// </summary>
public class UserPromptWindowOptions
{
	/// <summary>Indicates whether the window can be resized.</summary>
	public bool? CanResize { get; set; }

	/// <summary>An ENUM value that indicates the chrome for the window.</summary>
	public ChromedDecorations? ChromedDecorations { get; set; }

	/// <summary>An action that can initialize the <see cref="UserPromptWindow" />.</summary>
	public Action<UserPromptWindow>? InitializeAction { get; set; }

	/// <summary>An optional owner <see cref="Window" />.</summary>
	public Window? Owner { get; set; }

	/// <summary>An optional title override.</summary>
	public string? Title { get; set; }
}
