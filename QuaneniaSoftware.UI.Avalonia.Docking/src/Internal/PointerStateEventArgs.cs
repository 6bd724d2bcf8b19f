/*
 * Carries pointer state on a routed event: pressed and captured flags plus an optional screen
 * position and origin in device pixels, each exposed as a plain settable property over its own
 * field.
 */
using Avalonia;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.Internal;

/// <summary>
/// Provides event arguments that describe the state of a pointer.
/// </summary>
internal class PointerStateEventArgs : RoutedEventArgs
{
	// Fields
	private bool isPressed;
	private bool isCaptured;
	/// <summary>
	/// Both points stay null until whoever raises the event sets them.
	/// </summary>
	private PixelPoint? screenPosition;
	private PixelPoint? screenOrigin;
	/// <summary>
	/// Internal, so only this assembly can create instances.
	/// </summary>
	internal PointerStateEventArgs() { }
	
	public bool IsPressed
	{
		get => isPressed;
		set => isPressed = value;
	}
	
	public bool IsCaptured
	{
		get => isCaptured;
		set => isCaptured = value;
	}
	
	public PixelPoint? ScreenPosition
	{
		get => screenPosition;
		set => screenPosition = value;
	}
	
	public PixelPoint? ScreenOrigin
	{
		get => screenOrigin;
		set => screenOrigin = value;
	}
}
