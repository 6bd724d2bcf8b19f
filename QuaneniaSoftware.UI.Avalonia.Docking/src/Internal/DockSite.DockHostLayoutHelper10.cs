/*
 * Snaps floating dock windows to one another while they are dragged or resized, and drives the
 * chromed window that hosts a floating DockHost. MagnetismHelper holds the geometry: it compares a
 * rectangle's edges with each target's edges, either aligned or offset by a gap, and keeps the
 * nearest candidate within the snap distance on each axis. DockHostLayoutHelper10 creates a
 * DockHostChromedWindow, wires its activation, drag and title-bar events, and copies the
 * DockHost's window state and button permissions onto it. The chromed window gathers the other
 * floating windows as MagnetTargetWindow snapshots when a drag or native resize begins, adjusts
 * each move or sizing rectangle through MagnetismHelper, and drops the snapshot when the operation
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

namespace QuaneniaSoftware.Internal;

/// <summary>Provides methods for snapping rectangles to other magnetism targets.</summary>
internal static class MagnetismHelper
{
    /// <summary>Returns the rectangle moved so that it snaps to nearby targets.</summary>
    public static Rect GetMagnetizedRectangle(double gapDistance, double snapDistance, IEnumerable<IMagnetismTarget> windows, IMagnetismTarget sourceWindow, Rect rectangle)
    {
        if (windows == null)
            throw new ArgumentNullException(nameof(windows));
        if (sourceWindow == null)
            throw new ArgumentNullException(nameof(sourceWindow));

        // Negative distances are clamped to zero. With a snap distance of zero no candidate can be
        // strictly closer, so the rectangle comes back unchanged.
        gapDistance = Math.Max(0d, gapDistance);
        snapDistance = Math.Max(0d, snapDistance);

        // closestX and closestY carry across all targets, so a later target replaces an earlier
        // snap on the same axis only when its edge is strictly nearer. The two axes are tracked
        // apart, so one target can supply X and another Y.
        var closestX = snapDistance;
        var closestY = snapDistance;
        var result = rectangle;

        foreach (var target in windows)
        {
            // Null entries and the moving window itself are skipped, so a window never snaps to
            // its own edges.
            if (target == null || target == sourceWindow)
                continue;

            var targetBounds = target.Bounds;

            // Horizontal snapping when the rectangles overlap vertically
            if (rectangle.Top < targetBounds.Bottom + snapDistance - 1d
                && rectangle.Bottom > targetBounds.Top - snapDistance)
            {
                // This block runs only when the vertical spans come within snapDistance of each
                // other; with target Top 0, Bottom 200 and snap 10, rectangle.Top must be below
                // 209 and rectangle.Bottom above -10. Four candidates follow: left edges aligned,
                // rectangle to the right of the target with the gap, rectangle to the left with
                // the gap, and right edges aligned. Example with gap 4, snap 10, target Left 100,
                // Right 300 and rectangle Left 306: |306 - 304| = 2 < 10, so X becomes 304.
                if (Math.Abs(rectangle.Left - targetBounds.Left) < closestX)
                {
                    closestX = Math.Abs(rectangle.Left - targetBounds.Left);
                    result = result.WithX(targetBounds.Left);
                }
                if (Math.Abs(rectangle.Left - (targetBounds.Right + gapDistance)) < closestX)
                {
                    closestX = Math.Abs(rectangle.Left - (targetBounds.Right + gapDistance));
                    result = result.WithX(targetBounds.Right + gapDistance);
                }
                if (Math.Abs(rectangle.Right - (targetBounds.Left - gapDistance)) < closestX)
                {
                    closestX = Math.Abs(rectangle.Right - (targetBounds.Left - gapDistance));
                    // Distances are measured from the unmoved input rectangle while positions are
                    // written to result. WithX keeps the width, so Left - Width - gap puts the
                    // right edge exactly gap pixels left of the target.
                    result = result.WithX(targetBounds.Left - result.Width - gapDistance);
                }
                if (Math.Abs(rectangle.Right - targetBounds.Right) < closestX)
                {
                    closestX = Math.Abs(rectangle.Right - targetBounds.Right);
                    result = result.WithX(targetBounds.Right - result.Width);
                }
            }

            // Vertical snapping when the rectangles overlap horizontally
            if (rectangle.Left < targetBounds.Right + snapDistance - 1d
                && rectangle.Right > targetBounds.Left - snapDistance)
            {
                // The same four candidates on the Y axis, entered when the horizontal spans come
                // within snapDistance. Moving Y never changes the X chosen above.
                if (Math.Abs(rectangle.Top - targetBounds.Top) < closestY)
                {
                    closestY = Math.Abs(rectangle.Top - targetBounds.Top);
                    result = result.WithY(targetBounds.Top);
                }
                if (Math.Abs(rectangle.Top - (targetBounds.Bottom + gapDistance)) < closestY)
                {
                    closestY = Math.Abs(rectangle.Top - (targetBounds.Bottom + gapDistance));
                    result = result.WithY(targetBounds.Bottom + gapDistance);
                }
                if (Math.Abs(rectangle.Bottom - (targetBounds.Top - gapDistance)) < closestY)
                {
                    closestY = Math.Abs(rectangle.Bottom - (targetBounds.Top - gapDistance));
                    result = result.WithY(targetBounds.Top - result.Height - gapDistance);
                }
                if (Math.Abs(rectangle.Bottom - targetBounds.Bottom) < closestY)
                {
                    closestY = Math.Abs(rectangle.Bottom - targetBounds.Bottom);
                    result = result.WithY(targetBounds.Bottom - result.Height);
                }
            }
        }

        // Only X and Y can differ from the input; the size is kept.
        return result;
    }

    /// <summary>Returns the coordinate of one side of a rectangle snapped to nearby targets.</summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
    public static double GetMagnetizedCoordinate(double gapDistance, double snapDistance, IEnumerable<IMagnetismTarget> windows, IMagnetismTarget sourceWindow, Rect rectangle, double coordinate, Dock side)
    {
        if (windows == null)
            throw new ArgumentNullException(nameof(windows));
        if (sourceWindow == null)
            throw new ArgumentNullException(nameof(sourceWindow));

        gapDistance = Math.Max(0d, gapDistance);
        snapDistance = Math.Max(0d, snapDistance);

        // A single edge is snapped, as in resizing. Only the two target lines that this edge can
        // meet are tried; for example, a left edge aligns with a target's left or sits gap past
        // its right. As in GetMagnetizedRectangle, the nearest line strictly within snapDistance
        // wins across all targets, and the coordinate comes back unchanged if none qualifies.
        var result = coordinate;
        var closest = snapDistance;

        foreach (var target in windows)
        {
            if (target == null || target == sourceWindow)
                continue;

            var targetBounds = target.Bounds;
            // The overlap test is the same as in GetMagnetizedRectangle. Left and Right edges need
            // vertical overlap, and Top and Bottom edges need horizontal overlap.
            var overlapsVertically = rectangle.Top < targetBounds.Bottom + snapDistance - 1d
                && rectangle.Bottom > targetBounds.Top - snapDistance;
            var overlapsHorizontally = rectangle.Left < targetBounds.Right + snapDistance - 1d
                && rectangle.Right > targetBounds.Left - snapDistance;

            switch (side)
            {
                case Dock.Left:
                    if (!overlapsVertically)
                        break;
                    if (Math.Abs(coordinate - targetBounds.Left) < closest)
                    {
                        closest = Math.Abs(coordinate - targetBounds.Left);
                        result = targetBounds.Left;
                    }
                    if (Math.Abs(coordinate - (targetBounds.Right + gapDistance)) < closest)
                    {
                        closest = Math.Abs(coordinate - (targetBounds.Right + gapDistance));
                        result = targetBounds.Right + gapDistance;
                    }
                    break;

                case Dock.Top:
                    if (!overlapsHorizontally)
                        break;
                    if (Math.Abs(coordinate - targetBounds.Top) < closest)
                    {
                        closest = Math.Abs(coordinate - targetBounds.Top);
                        result = targetBounds.Top;
                    }
                    if (Math.Abs(coordinate - (targetBounds.Bottom + gapDistance)) < closest)
                    {
                        closest = Math.Abs(coordinate - (targetBounds.Bottom + gapDistance));
                        result = targetBounds.Bottom + gapDistance;
                    }
                    break;

                case Dock.Right:
                    if (!overlapsVertically)
                        break;
                    // A right edge snaps either gap short of a target's left edge or flush with
                    // its right edge. With target Left 500, gap 4 and coordinate 493, |493 - 496|
                    // = 3, so the result is 496 when snap is above 3.
                    if (Math.Abs(coordinate - (targetBounds.Left - gapDistance)) < closest)
                    {
                        closest = Math.Abs(coordinate - (targetBounds.Left - gapDistance));
                        result = targetBounds.Left - gapDistance;
                    }
                    if (Math.Abs(coordinate - targetBounds.Right) < closest)
                    {
                        closest = Math.Abs(coordinate - targetBounds.Right);
                        result = targetBounds.Right;
                    }
                    break;

                case Dock.Bottom:
                    if (!overlapsHorizontally)
                        break;
                    if (Math.Abs(coordinate - (targetBounds.Top - gapDistance)) < closest)
                    {
                        closest = Math.Abs(coordinate - (targetBounds.Top - gapDistance));
                        result = targetBounds.Top - gapDistance;
                    }
                    if (Math.Abs(coordinate - targetBounds.Bottom) < closest)
                    {
                        closest = Math.Abs(coordinate - targetBounds.Bottom);
                        result = targetBounds.Bottom;
                    }
                    break;
            }
        }

        return result;
    }
}

/// <summary>
/// Layout helper for a DockHost shown in its own DockHostChromedWindow. It records the cursor's
/// screen position during title-bar drags for GetMouseScreenPosition, holds the undocking handlers
/// between drag start and drag stop, and keeps a window state deferred by ShowChromedWindow until
/// HydrateWindowState applies it.
/// </summary>
internal class DockHostLayoutHelper10 : DockHostLayoutHelper
{
    /// <summary>
    /// The last cursor screen position from drag start or drag move. It is cleared on drag stop, so
    /// GetMouseScreenPosition yields null outside a drag.
    /// </summary>
    private PixelPoint? mouseScreenPosition;
    /// <summary>
    /// Created by the dock site at drag start and cleared once an undocking drag completes. While
    /// it is non-null, move events feed it the pointer position and modifier keys.
    /// </summary>
    private UndockingMouseHandlers? undockingHandlers;
    /// <summary>
    /// A non-Normal state captured by ShowChromedWindow before it forces Normal. HydrateWindowState
    /// applies it once.
    /// </summary>
    private WindowState? pendingWindowState;

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public DockHostLayoutHelper10(DockHost dockHost) : base(dockHost)
    {
        // The window takes the DockHost's window state before the DockHost becomes its content,
        // and the buttons are synced right away.
        var chromedWindow = GetChromedWindow();
        if (chromedWindow != null)
        {
            chromedWindow.WindowState = dockHost.GetWindowState();
            chromedWindow.Content = dockHost;
            UpdateMinMaxButtonState();
        }
    }

    private void ObservedOnDragMoved(object? sender, UndockingMouseEventArgs e)
    {
        // The handlers receive the pointer position and modifiers only when they exist, but the
        // screen position is stored on every move.
        if (undockingHandlers != null)
        {
            undockingHandlers.UpdatePointerPosition(e.GetPointerPosition());
            undockingHandlers.UpdateKeyModifiers(e.GetKeyModifiers());
        }
        mouseScreenPosition = e.GetCursorScreenPosition();
    }

    /// <summary>Handles the start of a drag of the chromed window.</summary>
    /// <param name="sender">The event source object.</param>
    /// <param name="e">The event data.</param>
    private void ObservedOnDragStarted(object? sender, UndockingMouseEventArgs e)
    {
        var dockSite = DockSite;
        // Without a dock site or host, no position or handlers are recorded.
        if (dockSite == null || DockHost == null)
            return;

        mouseScreenPosition = e.GetCursorScreenPosition();
        undockingHandlers = dockSite.CreateUndockingMouseHandlers(this);
    }

    private void ObservedOnDragStopped(object? sender, UndockingMouseReleasedEventArgs e)
    {
        // This is cleared first, so GetMouseScreenPosition stops reporting a drag position
        // whichever branch runs.
        mouseScreenPosition = null;

        // An undocking drag with live handlers is finished by those handlers, and the method
        // returns. Every other release, including an undocking drag whose handlers were never
        // created, goes to the dock site with the negated undocking flag.
        if (e.IsUndocking() && undockingHandlers != null)
        {
            undockingHandlers.Complete(null);
            undockingHandlers = null;
            return;
        }

        DockSite?.CompleteFloatingWindowDrag(this, !e.IsUndocking(), null);
    }

    private void ObservedOnTitleBarPointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        var dockHost = DockHost;
        // This acts only when the DockHost hides its own title bar. The first ToolWindowContainer
        // with a selected window gets to show its context menu, and the event is marked handled
        // only if that succeeded. Later containers are not tried.
        if (dockHost != null && !dockHost.GetIsTitleBarVisible())
        {
            var results = TreeSearch.FindDescendants<ToolWindowContainer>(dockHost, null);
            if (results != null)
            {
                foreach (var result in results)
                {
                    var toolWindowContainer = result.GetNode();
                    if (toolWindowContainer?.SelectedWindow != null)
                    {
                        e.Handled = toolWindowContainer.TryPopupContextMenu();
                        return;
                    }
                }
            }
        }
    }

    private void ObservedOnWindowActivated(object? sender, EventArgs e)
    {
        var window = GetChromedWindow();
        if (window != null)
        {
            // The work is deferred at Input priority so activation finishes first. If no element
            // inside the window holds keyboard focus, or only the window itself does, focus moves
            // to the DockHost's active stateful element. The window is captured, so the same
            // window is checked even if it is replaced before the callback runs.
            Dispatcher.UIThread.InvokeAsync(() =>
            {
                if (window.IsActive)
                {
                    var focused = window.FindFocusedVisual();
                    if (focused == null || focused == window || !window.IsKeyboardFocusWithin)
                    {
                        var dockHost = DockHost;
                        if (dockHost != null)
                        {
                            dockHost.FocusActiveStatefulElement();
                        }
                    }
                }
            }, DispatcherPriority.Input);
        }
    }

    protected override ChromedWindow CreateChromedWindow()
    {
        var result = new DockHostChromedWindow();
        return result;
    }

    protected override PixelPoint? GetMouseScreenPosition()
    {
        return mouseScreenPosition;
    }

    protected override void HydrateChromedWindow()
    {
        // Set window state
        if (DockHost is { } dockHost)
        {
            var chromedWindow = GetChromedWindow();
            if(chromedWindow != null)
            {
                // The code writes only when the states differ, so repeated hydration does not
                // reassign WindowState. ShowInTaskbar is not switched off here; it is set back
                // from the DockHost only when UpdateChromedWindowTitleBarButtons runs.
                if(chromedWindow.WindowState != dockHost.GetWindowState())
                {
                    // Show separate window in task bar if being minimized
                    if(dockHost.GetWindowState() == WindowState.Minimized)
                    {
                        chromedWindow.ShowInTaskbar = true;
                    }
                    chromedWindow.WindowState = dockHost.GetWindowState();
                }
            }
        }
    }

    protected override void HydrateObservers()
    {
        UpdateMinMaxButtonState();
    }

    protected override void OnChromedWindowChanged(Window? oldWindow, Window? newWindow)
    {
        // Handlers come off the old window before going on the new one, so a replaced window stops
        // driving this helper. Drag and title-bar events exist only on DockHostChromedWindow, so
        // other Window types get only the activation handler.
        if (oldWindow != null)
        {
            oldWindow.Activated -= ObservedOnWindowActivated;
            if (oldWindow is DockHostChromedWindow oldChromedWindow)
            {
                oldChromedWindow.DragMoved -= ObservedOnDragMoved;
                oldChromedWindow.DragStarted -= ObservedOnDragStarted;
                oldChromedWindow.DragStopped -= ObservedOnDragStopped;
                oldChromedWindow.TitleBarPointerReleased -= ObservedOnTitleBarPointerReleased;
            }
        }

        if (newWindow != null)
        {
            newWindow.Activated += ObservedOnWindowActivated;
            if (newWindow is DockHostChromedWindow newChromedWindow)
            {
                newChromedWindow.DragMoved += ObservedOnDragMoved;
                newChromedWindow.DragStarted += ObservedOnDragStarted;
                newChromedWindow.DragStopped += ObservedOnDragStopped;
                newChromedWindow.TitleBarPointerReleased += ObservedOnTitleBarPointerReleased;
            }
        }

        base.OnChromedWindowChanged(oldWindow, newWindow);
    }

    protected override void HydrateWindowState()
    {
        // The state held back by ShowChromedWindow is applied once. It is cleared before it is
        // applied, so a second call does nothing.
        if (pendingWindowState.HasValue)
        {
            var windowState = pendingWindowState.Value;
            pendingWindowState = null;
            var chromedWindow = GetChromedWindow();
            if (chromedWindow != null)
            {
                chromedWindow.WindowState = windowState;
            }
        }
    }

    public override void ShowChromedWindow(Boolean snapToScreen, Boolean activateWindow, Boolean sizeToContent)
    {
        var chromedWindow = GetChromedWindow();
        if (chromedWindow is not null)
        {
            if (chromedWindow.WindowState != WindowState.Normal)
            {
                // Temporarily restore to normal and remember the state to apply later
                pendingWindowState = chromedWindow.WindowState;
                chromedWindow.WindowState = WindowState.Normal;
            }
            else
            {
                // Clearing here keeps a stale state from an earlier show from being applied by
                // HydrateWindowState.
                pendingWindowState = null;
            }

            // Sizing to content skips the initial-state correction and screen snapping. Otherwise,
            // snapping needs both the argument and the dock site's setting.
            if (sizeToContent)
            {
                chromedWindow.SizeToContent = SizeToContent.WidthAndHeight;
            }
            else
            {
                CorrectInitialWindowState();

                var dockSite = DockSite;
                if (snapToScreen
                    && dockSite?.IsFloatingWindowSnapToScreenEnabled == true)
                {
                    SnapToScreen();
                }
            }
            
            var dockHost = DockHost;
            if (dockHost is not null
                && !dockHost.IsInitialized)
            {
                dockHost.ApplyTemplate();
            }

            // Because ?? binds tighter than ?:, this reads as (GetIsOwned() ?? false) ? owner :
            // null. An owned host is shown owned by the Window that contains the DockSite, and a
            // null owner falls back to an unowned show.
            var ownerWindow = DockHost?.GetIsOwned() ?? false
                ? DockSite?.FindAncestorOfType<Window>()
                : null;
            
            // ShowActivated governs this Show call. When activation was not wanted, it is set back
            // to true afterward, so later shows activate by default.
            chromedWindow.ShowActivated = activateWindow;
            if (ownerWindow == null)
            {
                chromedWindow.Show();
            }
            else
            {
                chromedWindow.Show(ownerWindow);
            }
            
            if (activateWindow)
            {
                chromedWindow.Activate();
            }
            else
            {
                chromedWindow.ShowActivated = true;
            }

            // SizeToContent returns to Manual after showing, so sizing to content affects only the
            // first layout and later content changes do not resize the window.
            chromedWindow.SizeToContent = SizeToContent.Manual;
        }
    }

    /// <summary>Updates the title bar buttons on the chromed window.</summary>
    protected override void UpdateChromedWindowTitleBarButtons()
    {
        var chromedWindow = GetChromedWindow();
        if (chromedWindow != null)
        {
            var dockHost = DockHost;
            if (dockHost != null)
            {
                chromedWindow.ShowInTaskbar = dockHost.GetShowInTaskbar();
            }
        }
    }

    protected override void UpdateMinMaxButtonState()
    {
        var chromedWindow = GetChromedWindow();
        if (chromedWindow != null)
        {
            var dockHost = DockHost;
            if (dockHost != null)
            {
                var dockSite = DockSite;
                if (dockSite != null)
                {
                    // Nothing changes unless the window, DockHost and DockSite all exist. Minimize
                    // and maximize permissions come from the dock site only for Floating and Inner
                    // layouts; other kinds keep whatever the window already had. Restore is
                    // allowed when either is allowed, so minimize true and maximize false still
                    // permits restore.
                    chromedWindow.IsTitleBarVisible = dockHost.GetIsTitleBarVisible();

                    switch (dockHost.LayoutKind)
                    {
                        case DockHostLayoutKind.Floating:
                        case DockHostLayoutKind.Inner:
                            {
                                var minAllowed = dockSite.FloatingToolWindowContainersHaveMinimizeButtons;
                                var maxAllowed = dockSite.FloatingToolWindowContainersHaveMaximizeButtons;
                                chromedWindow.IsMinimizeButtonAllowed = minAllowed;
                                chromedWindow.IsMaximizeButtonAllowed = maxAllowed;
                                chromedWindow.IsRestoreButtonAllowed = maxAllowed || minAllowed;
                               break;
                            }
                    }

                    // Close permission and taskbar visibility are refreshed for every layout kind.
                    chromedWindow.IsCloseButtonAllowed = dockHost.CanClose;

                    UpdateChromedWindowTitleBarButtons();
                }
            }
        }
    }

    protected override void UpdateWin32CloseButtonState()
    {
        var dockHost = DockHost;
        if (dockHost != null)
        {
            var chromedWindow = GetChromedWindow();
            if (chromedWindow != null)
            {
                // Only the close button is refreshed, unlike UpdateMinMaxButtonState, which
                // refreshes every button.
                chromedWindow.IsCloseButtonAllowed = dockHost.CanClose;
            }
        }
    }

    /// <summary>
    /// Helpers that turn the native sizing data in WndProc into Avalonia types and back.
    /// </summary>
    private static class NativeWindowExtensions
    {
        public static PixelRect GetClientScreenRect(nint hWnd)
        {
            // The argument is the message's lParam, read as a pointer to a four-int rectangle. The
            // struct is copied out, so changes to the result do not reach native memory.
            var windowClientRect = Marshal.PtrToStructure<RECT>(hWnd);
            return windowClientRect.ToPixelRect();
        }

        /// <summary>
        /// Gets the resize operation from the sizing edge provided by WndProc.
        /// </summary>
        /// <param name="sizingEdge">A number that indicates which edge of the window is being sized.</param>
        public static ResizeOperation? GetResizeOperation(nint sizingEdge)
        {
            // The edge code from wParam maps to a ResizeOperation. Any code outside the eight
            // listed returns null, and WndProc then leaves the rectangle alone.
            switch (sizingEdge.ToInt32())
            {
                case 0x4: return ResizeOperation.Northwest;
                case 0x3: return ResizeOperation.North;
                case 0x5: return ResizeOperation.Northeast;
                case 0x2: return ResizeOperation.East;
                case 0x8: return ResizeOperation.Southeast;
                case 0x6: return ResizeOperation.South;
                case 0x7: return ResizeOperation.Southwest;
                case 0x1: return ResizeOperation.West;
            }
            return null;
        }

        /// <summary>
        /// Four ints in declaration order, the layout WndProc reads from lParam and writes back to
        /// it.
        /// </summary>
        internal struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;

            public static RECT FromPixelRect(PixelRect rect)
            {
                return new RECT { Bottom = rect.Bottom, Left = rect.X, Right = rect.Right, Top = rect.Y };
            }

            public readonly PixelRect ToPixelRect()
            {
                // Edges become origin and size: Left 10, Top 20, Right 110, Bottom 70 gives a 100
                // by 50 rectangle at (10, 20).
                return new PixelRect(Left, Top, Right - Left, Bottom - Top);
            }
        }
    }

    /// <summary>
    /// Represents an <see cref="DockHostChromedWindow"/> that can snap to other windows while being resized and dragged.
    /// </summary>
    private class DockHostChromedWindow : ChromedWindow, IMagnetismTarget
    {
        /// <summary>
        /// The cursor's offset from the window's top-left corner. It is fixed on the first snapped
        /// move of a drag and cleared along with the targets.
        /// </summary>
        private PixelVector? dragAnchorCursorPixelOffset;
        private double gapDistance;
        private double magnetDistance;
        /// <summary>
        /// A snapshot of the other floating windows. It is null outside a drag or resize, and also
        /// when the dock site's snap distance is zero or less.
        /// </summary>
        private List<IMagnetismTarget>? magnetismTargets;
        /// <summary>
        /// Set when the window goes from Maximized to Minimized, so the next restore can return to
        /// Maximized.
        /// </summary>
        private Boolean wasMinimized;

        /// <summary>Returns a snapped point if magnetism lines are nearby.</summary>
        private Rect GetSnappedPoint(PixelPoint operationPoint, Rect rectangle)
        {
            var result = rectangle; // Default to unchanged

            // Verify we can perform magnetism
            if (magnetismTargets == null
                || magnetismTargets.Count == 0)
            {
                return result;
            }

            // Calculate anchor if not already
            if (dragAnchorCursorPixelOffset == null)
            {
                // On the first call, the offset is the cursor minus the rectangle position; a
                // cursor at (150, 120) over a window at (100, 100) gives (50, 20).
                var rectanglePixelPosition = PixelPoint.FromPoint(rectangle.Position, 1.0);
                dragAnchorCursorPixelOffset = (PixelVector)(operationPoint - rectanglePixelPosition);
            }

            // Reposition so the rectangle appears to be anchored properly under the mouse
            var xVariance = operationPoint.X - (rectangle.X + dragAnchorCursorPixelOffset.Value.X);
            var yVariance = operationPoint.Y - (rectangle.Y + dragAnchorCursorPixelOffset.Value.Y);
            // The rectangle is shifted so the cursor keeps that offset. With the cursor at (210,
            // 130) and the rectangle at (155, 105), the variance is (5, 5), and the rectangle
            // moves to (160, 110) before snapping.
            rectangle = rectangle.Translate(new Vector(xVariance, yVariance));

            // Perform the actual magnetize call
            var newRectangle = MagnetismHelper
                .GetMagnetizedRectangle(gapDistance, magnetDistance, magnetismTargets, this, rectangle);

            // If changed, translate by the adjustment
            if (rectangle != newRectangle)
            {
                // Only a snap produces a new result. If magnetism leaves the shifted rectangle
                // unchanged, the original input rectangle is returned, and OnDragMove keeps the
                // position it already has.
                var adjustmentSize = new Vector(newRectangle.X - rectangle.X, newRectangle.Y - rectangle.Y);
                result = rectangle.Translate(adjustmentSize);
            }

            return result;
        }

        private Rect GetSnappedSize(ResizeOperation operation, Rect rectangle)
        {
            // Verify we can perform magnetism
            if (magnetismTargets == null
                || magnetismTargets.Count == 0)
            {
                return rectangle;
            }

            // Horizontal and vertical edges go through two separate switches, so a corner
            // operation moves one side and one of the top or bottom edges. For example, Northwest
            // snaps the left and top edges while the right and bottom edges stay put.
            var left = rectangle.Left;
            var right = rectangle.Right;
            var top = rectangle.Top;
            var bottom = rectangle.Bottom;

            switch (operation)
            {
                case ResizeOperation.West:
                case ResizeOperation.Northwest:
                case ResizeOperation.Southwest:
                    left = GetSnappedCoordValue(Dock.Left);
                    break;

                case ResizeOperation.East:
                case ResizeOperation.Northeast:
                case ResizeOperation.Southeast:
                    right = GetSnappedCoordValue(Dock.Right);
                    break;
            }

            switch (operation)
            {
                case ResizeOperation.North:
                case ResizeOperation.Northwest:
                case ResizeOperation.Northeast:
                    top = GetSnappedCoordValue(Dock.Top);
                    break;

                case ResizeOperation.South:
                case ResizeOperation.Southwest:
                case ResizeOperation.Southeast:
                    bottom = GetSnappedCoordValue(Dock.Bottom);
                    break;
            }

            // The rectangle is rebuilt from its edges, so snapping a left or top edge changes the
            // size while the opposite edge holds still.
            return new(left, top, right - left, bottom - top);

            double GetSnappedCoordValue(Dock side)
            {
                var coordinate = side switch
                {
                    Dock.Left => rectangle.Left,
                    Dock.Right => rectangle.Right,
                    Dock.Top => rectangle.Top,
                    Dock.Bottom => rectangle.Bottom,
                    _ => 0d
                };
                // Results are rounded to whole pixels because they are written back to the integer
                // rectangle; a left edge at 306.4, near a target whose right edge is 300 with gap
                // 4, becomes 304. magnetismTargets was already checked for null above.
                return Math.Round(MagnetismHelper.GetMagnetizedCoordinate(gapDistance, magnetDistance, magnetismTargets!, this, rectangle, coordinate, side));
            }
        }

        private void HandleWindowStateChanged(AvaloniaPropertyChangedEventArgs e)
        {
            // A restore from a minimize that followed Maximized lands on Normal, and this handler
            // turns it into Maximized. SetCurrentValue raises this handler again, but wasMinimized
            // is then false and the old value is Normal, so nothing more happens. Going from
            // minimized straight to Maximized only clears the flag.
            var windowState = WindowState;
            if (wasMinimized)
            {
                //We were previously in the minimize state.
                //Clear this state if we are moved into any state other than minimized
                if (windowState != WindowState.Minimized)
                {
                    wasMinimized = false;
                    if (windowState == WindowState.Normal)
                    {
                        SetCurrentValue(WindowStateProperty, WindowState.Maximized);
                    }
                }
            }
            else if (windowState == WindowState.Minimized && e.OldValue is WindowState.Maximized)
            {
                wasMinimized = true;
            }
        }

        /// <summary>Cleans up the target.</summary>
        private void ResetMagnetismTarget()
        {
            magnetismTargets = null;
            dragAnchorCursorPixelOffset = null;
        }

        /// <summary>Sets up the target.</summary>
        private void SetupMagnetismTarget()
        {
            // Any earlier snapshot and anchor are dropped first, so both always come from the
            // current operation. Targets are every other floating DockHost whose Window ancestor
            // is found. Each is captured with fixed bounds, so windows that move during the
            // operation are not tracked.
            ResetMagnetismTarget();

            // Grab the dock site via the DockHost that is loaded in
            if (Content is DockHost dockHost
                && dockHost.DockSite is { } dockSite)
            {
                gapDistance = dockSite.MagnetismGapDistance;
                magnetDistance = dockSite.MagnetismSnapDistance;
                if (magnetDistance > 0)
                {
                    // Get all DockHosts
                    magnetismTargets = new();
                    foreach (var item in dockSite.GetFloatingDockHostsEnumerable())
                    {
                        if (item != null && item != dockHost)
                        {
                            // Grab the floating window
                            var window = item.FindAncestorOfType<Window>(false);
                            if (window != null)
                            {
                                magnetismTargets.Add(new MagnetTargetWindow(window));
                            }
                        }
                    }
                }
            }
        }

        internal override void OnDragStarted(UndockingMouseEventArgs e)
        {
            // Targets are gathered before the base drag logic runs.
            SetupMagnetismTarget();
            base.OnDragStarted(e);
        }

        internal override void OnDragMove(UndockingMouseEventArgs e)
        {
            // Both positions must be present; otherwise the move passes through unsnapped. The
            // window's screen position and current size form the rectangle that gets snapped.
            var eventCursorPositionPixels = e.GetCursorScreenPosition();
            var eventWindowPositionPixels = e.GetWindowPosition();
            if (eventCursorPositionPixels != null
                && eventWindowPositionPixels != null)
            {
                // Determine bounds from original window position
                var cursorPositionPixels = eventCursorPositionPixels.GetValueOrDefault();
                var windowPosition = eventWindowPositionPixels.GetValueOrDefault();
                var bounds = new Rect(new Point(windowPosition.X, windowPosition.Y), Bounds.Size);

                // Calculate updated target rectangle. It needs to take the same anchoring that the cursor has on the original rectangle and maintain that.
                var updatedBounds = GetSnappedPoint(cursorPositionPixels, bounds);

                // If the rectangle has changed, reposition the point of origin
                if (bounds != updatedBounds)
                {
                    // The position is written back only after a snap, at scale 1.0, so the Rect
                    // coordinates are taken as pixels.
                    e.SetUpdatedWindowPosition(PixelPoint.FromPoint(updatedBounds.Position, 1.0));
                }
            }

            base.OnDragMove(e);
        }

        internal override void OnDragStopped(UndockingMouseReleasedEventArgs e)
        {
            // Dropping the snapshot means the next drag gathers targets and a fresh anchor again.
            ResetMagnetismTarget();
            base.OnDragStopped(e);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == WindowStateProperty)
            {
                HandleWindowStateChanged(e);
            }
        }

        /// <summary>
        /// Styles and templates keyed to ChromedWindow apply to this subclass.
        /// </summary>
        protected override Type StyleKeyOverride => typeof(ChromedWindow);

        protected override IntPtr WndProc(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            handled = false;
            IntPtr result = IntPtr.Zero;

            // For message 0x214, the edge code in wParam and the rectangle at lParam are handled
            // here. The method then returns zero with handled false and does not call the base
            // handler. Every other message goes to the base, and 0x232 first discards the targets.
            if (msg == 0x214)
            {
                // Ensure we are set up, as all of the mouse move events do not get fired until well after the drag has started
                if (magnetismTargets == null)
                {
                    SetupMagnetismTarget();
                }

                if (NativeWindowExtensions.GetResizeOperation(wParam) is { } operation)
                {
                    // The rectangle is read from lParam and snapped. It is written back to the
                    // same memory only when snapping changed it.
                    var inputSize = NativeWindowExtensions.GetClientScreenRect(lParam);
                    var inputRect = inputSize.ToRect(1.0);
                    var outputSize = GetSnappedSize(operation, inputRect);
                    if (inputRect != outputSize)
                    {
                        Marshal.StructureToPtr(NativeWindowExtensions.RECT.FromPixelRect(PixelRect.FromRect(outputSize, 1.0)), lParam, false);
                    }
                }
            }
            else
            {
                if (msg == 0x232)
                {
                    // The resize has ended, so the targets are gathered again for the next one
                    ResetMagnetismTarget();
                }
                result = base.WndProc(hWnd, msg, wParam, lParam, ref handled);
            }

            return result;
        }

        /// <summary>
        /// Returns the control's Bounds. The magnetism code uses this window only as a reference to
        /// skip, and the target list holds only MagnetTargetWindow instances.
        /// </summary>
        Rect IMagnetismTarget.Bounds => base.Bounds;
    }

    /// <summary>Represents a magnetic target based on a window.</summary>
    private class MagnetTargetWindow : IMagnetismTarget
    {
        /// <summary>Initializes a new instance of the <see cref="MagnetTargetWindow"/> class.</summary>
        /// <param name="window">The window.</param>
        public MagnetTargetWindow(Window window)
        {
            // Position is already in screen pixels. The size is scaled with SizeToScreen, and both
            // are then taken at scale 1.0, so Bounds is in screen pixels like the dragged
            // rectangle. Bounds is fixed at construction.
            var windowPosition = window.Position;

            var size = window.SizeToScreen(window.Bounds.Size);
            Bounds = new Rect(windowPosition.ToPoint(1.0), size.ToSize(1.0));
        }

        /// <summary>Gets the bounding rectangle.</summary>
        public Rect Bounds { get; private set; }
    }
}
