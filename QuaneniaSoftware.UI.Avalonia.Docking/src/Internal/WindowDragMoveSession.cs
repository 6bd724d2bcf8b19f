/*
 * Moves a window with the pointer from a press until release, capture loss, Escape or disposal.
 * The constructor returns a maximized window to normal and begins the drag, which hooks pointer
 * events on the capturing element and tunnel key handlers on every input element. Each pointer
 * move shifts the window's start position by the pointer's travel since its start, runs the move
 * callback, which may replace CurrentWindowScreenPosition, and then applies the position. A change
 * in Ctrl or Shift also runs the move callback. Ending the drag detaches the handlers, puts a
 * canceled window back at its start and runs the complete callback once.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace QuaneniaSoftware.Internal;

internal class WindowDragMoveSession : WindowDragSessionBase
{
	private InputElement? captureElement;

	private IPointer? pointer;

	private PixelPoint? currentPointerScreenPosition;

	private IDisposable? keyDownSubscription;

	private IDisposable? keyUpSubscription;

	private bool isDragging;

	/// <summary>
	/// Left and right keys are tracked separately, so releasing one side keeps the modifier
	/// reported while the other side is still held.
	/// </summary>
	private bool isLeftCtrlDown;

	private bool isLeftShiftDown;

	private bool isRightCtrlDown;

	private bool isRightShiftDown;

	private PixelPoint? startPointerScreenPosition;

	private PixelPoint? startWindowPosition;

	public override PixelPoint? CurrentPointerScreenPosition => currentPointerScreenPosition;

	public override bool IsCtrlKeyDown
	{
		get
		{
			if (!isLeftCtrlDown)
			{
				return isRightCtrlDown;
			}
			return true;
		}
	}

	public override bool IsShiftKeyDown
	{
		get
		{
			if (!isLeftShiftDown)
			{
				return isRightShiftDown;
			}
			return true;
		}
	}

	internal WindowDragMoveSession(Window window, PointerPressedEventArgs e, PixelPoint? pointerScreenPosition)
		: base(window, e)
	{
		// This runs before BeginDrag records the window position as the start.
		if (window.WindowState == WindowState.Maximized)
		{
			window.WindowState = WindowState.Normal;
		}
		startPointerScreenPosition = pointerScreenPosition;
		BeginDrag();
	}

	private void AttachInputHandlers()
	{
		pointer = PressedEventArgs.Pointer;
		// If an element already holds the capture, its events drive the drag; otherwise the window
		// captures the pointer.
		captureElement = pointer.Captured as InputElement;
		if (captureElement == null)
		{
			Window? window = DraggedWindow;
			if (window != null)
			{
				captureElement = window;
				pointer.Capture(window);
			}
		}
		if (captureElement != null)
		{
			captureElement.PointerCaptureLost += OnPointerCaptureLost;
			captureElement.PointerMoved += OnPointerMoved;
			captureElement.PointerReleased += OnPointerReleased;
		}
		// Class handlers that include handled events see keys pressed anywhere, on the way down
		// before any element handles them.
		keyDownSubscription = InputElement.KeyDownEvent.AddClassHandler<InputElement>(OnKeyDown, RoutingStrategies.Tunnel, true);
		keyUpSubscription = InputElement.KeyUpEvent.AddClassHandler<InputElement>(OnKeyUp, RoutingStrategies.Tunnel, true);
	}

	private void UpdateWindowPosition(PointerEventArgs e)
	{
		PixelPoint? pointerPosition = UpdatePointerScreenPosition(e);
		if (!pointerPosition.HasValue)
		{
			return;
		}
		PixelPoint currentPointer = pointerPosition.Value;
		// With no start position given or found at the press, the first move becomes the start and
		// so moves nothing.
		if (!startPointerScreenPosition.HasValue)
		{
			startPointerScreenPosition = currentPointer;
		}
		if (!isDragging || !startPointerScreenPosition.HasValue || !startWindowPosition.HasValue || !(DraggedWindow is Window window))
		{
			return;
		}
		PixelPoint startPointer = startPointerScreenPosition.Value;
		PixelPoint startWindow = startWindowPosition.Value;
		int deltaX = currentPointer.X - startPointer.X;
		int deltaY = currentPointer.Y - startPointer.Y;
		// Example: start pointer (100,50), start window (400,300), pointer now (130,45) gives a
		// delta of (30,-5) and a new position of (430,295).
		PixelPoint newPosition = startWindow.WithX(startWindow.X + deltaX).WithY(startWindow.Y + deltaY);
		// Moves that leave the window where it is run no callback.
		if (!window.Position.Equals(newPosition))
		{
			// The proposed position is set first so the move callback can read it and replace it
			// before it is applied.
			CurrentWindowScreenPosition = newPosition;
			MoveCallback?.Invoke(this);
			window.Position = CurrentWindowScreenPosition ?? newPosition;
		}
	}

	private void OnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e)
	{
		EndDrag(isCanceled: true);
	}

	private void OnPointerMoved(object? sender, PointerEventArgs e)
	{
		UpdateWindowPosition(e);
	}

	private void OnPointerReleased(object? sender, PointerReleasedEventArgs e)
	{
		EndDrag(isCanceled: false);
	}

	private void OnKeyDown(InputElement? sender, KeyEventArgs e)
	{
		bool wasCtrlKeyDown = IsCtrlKeyDown;
		bool wasShiftKeyDown = IsShiftKeyDown;
		if (e.Key == Key.Escape)
		{
			// Marked handled so Escape does not reach other elements.
			e.Handled = true;
			EndDrag(isCanceled: true);
		}
		else if (e.Key == Key.LeftCtrl)
		{
			isLeftCtrlDown = true;
		}
		else if (e.Key == Key.RightCtrl)
		{
			isRightCtrlDown = true;
		}
		else if (e.Key == Key.LeftShift)
		{
			isLeftShiftDown = true;
		}
		else if (e.Key == Key.RightShift)
		{
			isRightShiftDown = true;
		}
		// Listeners learn of a modifier change even when the pointer does not move.
		if (wasCtrlKeyDown != IsCtrlKeyDown || wasShiftKeyDown != IsShiftKeyDown)
		{
			MoveCallback?.Invoke(this);
		}
	}

	private void OnKeyUp(InputElement? sender, KeyEventArgs e)
	{
		bool wasCtrlKeyDown = IsCtrlKeyDown;
		bool wasShiftKeyDown = IsShiftKeyDown;
		if (e.Key == Key.LeftCtrl)
		{
			isLeftCtrlDown = false;
		}
		else if (e.Key == Key.RightCtrl)
		{
			isRightCtrlDown = false;
		}
		else if (e.Key == Key.LeftShift)
		{
			isLeftShiftDown = false;
		}
		else if (e.Key == Key.RightShift)
		{
			isRightShiftDown = false;
		}
		if (wasCtrlKeyDown != IsCtrlKeyDown || wasShiftKeyDown != IsShiftKeyDown)
		{
			MoveCallback?.Invoke(this);
		}
	}

	private void DetachInputHandlers()
	{
		keyDownSubscription?.Dispose();
		keyUpSubscription?.Dispose();
		if (captureElement != null)
		{
			captureElement.PointerCaptureLost -= OnPointerCaptureLost;
			captureElement.PointerMoved -= OnPointerMoved;
			captureElement.PointerReleased -= OnPointerReleased;
		}
		if (pointer != null)
		{
			pointer.Capture(null);
			pointer = null;
		}
	}

	private void BeginDrag()
	{
		if (!isDragging)
		{
			isDragging = true;
			Canceled = false;
			AttachInputHandlers();
			startWindowPosition = DraggedWindow?.Position;
			if (!startPointerScreenPosition.HasValue)
			{
				startPointerScreenPosition = GetPointerScreenPosition(PressedEventArgs);
			}
		}
	}

	private void EndDrag(bool isCanceled)
	{
		if (isDragging)
		{
			// Cleared first, so a capture loss or callback that reaches EndDrag again returns at
			// once.
			isDragging = false;
			Canceled = isCanceled;
			DetachInputHandlers();
			if (DraggedWindow is Window window && isCanceled && startWindowPosition.HasValue)
			{
				// A canceled drag puts the window back where it started.
				window.Position = startWindowPosition.Value;
			}
			CompleteCallback?.Invoke(this);
		}
	}

	private PixelPoint? UpdatePointerScreenPosition(PointerEventArgs e)
	{
		currentPointerScreenPosition = GetPointerScreenPosition(e);
		return currentPointerScreenPosition;
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// This must run before the base clears the callbacks, so an active drag still reports
			// its cancel.
			EndDrag(isCanceled: true);
		}
		base.Dispose(disposing);
	}
}
