using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.Internal
{
	/// <summary>
	/// Processes the drag of a splitter: start, move and end, in the coordinates of a reference visual.
	/// </summary>
	internal abstract class SplitDragProcessor
	{
		/// <summary>Starts the drag at the specified point.</summary>
		public abstract void BeginDrag(Point point);

		/// <summary>Moves the drag to the specified point.</summary>
		public abstract void UpdateDrag(Point point);

		/// <summary>Ends the drag at the specified point.</summary>
		public abstract void EndDrag(Point point);

		/// <summary>Gets the visual whose coordinates the points use.</summary>
		public abstract Control GetReferenceVisual();
	}
}
