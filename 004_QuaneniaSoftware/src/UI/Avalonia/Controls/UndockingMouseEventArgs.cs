using System;
using global::Avalonia;
using global::Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
	/// <summary>
	/// Provides data for the drag events of a <see cref="ChromedWindow"/>.
	/// </summary>
	public class UndockingMouseEventArgs : EventArgs
	{
		private readonly Point pointerPosition;
		private readonly KeyModifiers keyModifiers;
		private readonly PixelPoint? cursorScreenPosition;
		private readonly PixelPoint? windowPosition;

		/// <summary>Initializes a new instance of the <see cref="UndockingMouseEventArgs"/> class.</summary>
		public UndockingMouseEventArgs(Point pointerPosition, KeyModifiers keyModifiers, PixelPoint? cursorScreenPosition, PixelPoint? windowPosition)
		{
			this.pointerPosition = pointerPosition;
			this.keyModifiers = keyModifiers;
			this.cursorScreenPosition = cursorScreenPosition;
			this.windowPosition = windowPosition;
		}

		/// <summary>Gets the window position that a handler set, if any.</summary>
		public PixelPoint? UpdatedWindowPosition { get; private set; }

		/// <summary>Gets the screen position of the cursor.</summary>
		public PixelPoint? GetCursorScreenPosition() => cursorScreenPosition;

		/// <summary>Gets the key modifiers.</summary>
		public KeyModifiers GetKeyModifiers() => keyModifiers;

		/// <summary>Gets the pointer position relative to the window.</summary>
		public Point GetPointerPosition() => pointerPosition;

		/// <summary>Gets the screen position of the window.</summary>
		public PixelPoint? GetWindowPosition() => windowPosition;

		/// <summary>Moves the window to another screen position than the drag gives.</summary>
		public void SetUpdatedWindowPosition(PixelPoint position) => UpdatedWindowPosition = position;
	}

	/// <summary>
	/// Provides data for the event that ends a drag of a <see cref="ChromedWindow"/>.
	/// </summary>
	public class UndockingMouseReleasedEventArgs : UndockingMouseEventArgs
	{
		private readonly bool isUndocking;

		/// <summary>Initializes a new instance of the <see cref="UndockingMouseReleasedEventArgs"/> class.</summary>
		public UndockingMouseReleasedEventArgs(Point pointerPosition, KeyModifiers keyModifiers, PixelPoint? cursorScreenPosition, PixelPoint? windowPosition, bool isUndocking)
			: base(pointerPosition, keyModifiers, cursorScreenPosition, windowPosition)
		{
			this.isUndocking = isUndocking;
		}

		/// <summary>Gets whether the drag ended normally, so that the window may dock where it was dropped.</summary>
		public bool IsUndocking() => isUndocking;
	}

	/// <summary>
	/// Defines an object whose screen bounds other windows snap to.
	/// </summary>
	public interface IMagnetismTarget
	{
		/// <summary>Gets the screen bounds.</summary>
		Rect Bounds { get; }
	}

	/// <summary>
	/// Specifies the edge or corner at which a window is resized.
	/// </summary>
	public enum ResizeOperation
	{
		/// <summary>The top edge.</summary>
		North,

		/// <summary>The top right corner.</summary>
		Northeast,

		/// <summary>The right edge.</summary>
		East,

		/// <summary>The bottom right corner.</summary>
		Southeast,

		/// <summary>The bottom edge.</summary>
		South,

		/// <summary>The bottom left corner.</summary>
		Southwest,

		/// <summary>The left edge.</summary>
		West,

		/// <summary>The top left corner.</summary>
		Northwest,
	}
}
