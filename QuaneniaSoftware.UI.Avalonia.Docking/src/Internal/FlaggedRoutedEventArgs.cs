using Avalonia.Interactivity;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides event arguments for a routed event that carries a flag.
/// </summary>
internal class FlaggedRoutedEventArgs : RoutedEventArgs
{
	private bool isFlagged;
	
	internal FlaggedRoutedEventArgs() { }

	public bool IsFlagged
	{
		get => isFlagged;
		// Only this assembly can create these arguments or set the flag.
		internal set => isFlagged = value;
	}
}
