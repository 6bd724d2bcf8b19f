using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the base class of a drag session of a window, which reports moves and the end of the drag.
	/// </summary>
	internal abstract class WindowDragSessionBase : IDragSession
	{
		protected WindowDragSessionBase(Window window, PointerPressedEventArgs e)
		{
			DraggedWindow = window ?? throw new ArgumentNullException(nameof(window));
			PressedEventArgs = e ?? throw new ArgumentNullException(nameof(e));
		}

		/// <summary>Gets the pointer event that started the drag.</summary>
		protected PointerPressedEventArgs PressedEventArgs { get; }

		/// <summary>Gets the dragged window.</summary>
		protected Window DraggedWindow { get; }

		/// <summary>Gets the callback run on each move.</summary>
		protected Action<IDragSession> MoveCallback { get; private set; }

		/// <summary>Gets the callback run when the drag ends.</summary>
		protected Action<IDragSession> CompleteCallback { get; private set; }

		public bool Canceled { get; protected set; }

		public abstract PixelPoint? CurrentPointerScreenPosition { get; }

		public PixelPoint? CurrentWindowScreenPosition { get; set; }

		public abstract bool IsCtrlKeyDown { get; }

		public abstract bool IsShiftKeyDown { get; }

		public IDragSession OnDragComplete(Action<IDragSession> callback)
		{
			CompleteCallback += callback;
			return this;
		}

		public IDragSession OnDragMove(Action<IDragSession> callback)
		{
			MoveCallback += callback;
			return this;
		}

		/// <summary>Gets the screen position of the pointer of the event.</summary>
		protected PixelPoint? GetPointerScreenPosition(PointerEventArgs e)
		{
			if (e?.Source is not Visual visual || TopLevel.GetTopLevel(visual) is not { } topLevel)
				return null;
			return topLevel.PointToScreen(e.GetPosition(topLevel));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				MoveCallback = null;
				CompleteCallback = null;
			}
		}
	}
}
