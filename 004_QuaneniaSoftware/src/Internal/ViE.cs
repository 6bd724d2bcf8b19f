using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Represents the base class of a drag session of a window, which reports moves and the end of the drag.
	/// </summary>
	internal abstract class ViE : IDragSession
	{
		protected ViE(Window window, PointerPressedEventArgs e)
		{
			dic = window ?? throw new ArgumentNullException(nameof(window));
			jiy = e ?? throw new ArgumentNullException(nameof(e));
		}

		/// <summary>Gets the pointer event that started the drag.</summary>
		protected PointerPressedEventArgs jiy { get; }

		/// <summary>Gets the dragged window.</summary>
		protected Window dic { get; }

		/// <summary>Gets the callback run on each move.</summary>
		protected Action<IDragSession> sik { get; private set; }

		/// <summary>Gets the callback run when the drag ends.</summary>
		protected Action<IDragSession> liS { get; private set; }

		public bool Canceled { get; protected set; }

		public abstract PixelPoint? CurrentPointerScreenPosition { get; }

		public PixelPoint? CurrentWindowScreenPosition { get; set; }

		public abstract bool IsCtrlKeyDown { get; }

		public abstract bool IsShiftKeyDown { get; }

		public IDragSession OnDragComplete(Action<IDragSession> callback)
		{
			liS += callback;
			return this;
		}

		public IDragSession OnDragMove(Action<IDragSession> callback)
		{
			sik += callback;
			return this;
		}

		/// <summary>Gets the screen position of the pointer of the event.</summary>
		protected PixelPoint? xiK(PointerEventArgs e)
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
				sik = null;
				liS = null;
			}
		}
	}
}
