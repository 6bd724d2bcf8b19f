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
}
