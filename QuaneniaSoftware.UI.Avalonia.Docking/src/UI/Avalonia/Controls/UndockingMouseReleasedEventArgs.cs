using global::Avalonia;
using global::Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls
{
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
}
