using Avalonia.Interactivity;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Event args that are used for user prompt response events.</summary>
public class UserPromptResponseEventArgs : CancelRoutedEventArgs
{
	/// <summary>Gets or sets the response.</summary>
	public object? Response { get; set; }
}
