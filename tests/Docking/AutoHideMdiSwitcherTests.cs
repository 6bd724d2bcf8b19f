/*
 * Exercises auto-hide, standard MDI and the Ctrl+Tab switcher in the example's docking view,
 * opened with DockingViewHarness.Show. Hover and delay behaviour is tested by running the real
 * dispatcher loop for a fixed time with Run, so timers fire. Clicks and drags are raw mouse
 * events, followed by running queued jobs and a layout pass, so the bounds read afterwards are
 * current. Template parts are found by name, and positions are compared in window coordinates
 * taken from Center.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Xunit;
using static Tests.Docking.DockingViewHarness;

namespace Tests.Docking;

/// <summary>Auto-hide, standard MDI and the switcher, run in the example's docking view.</summary>
public class AutoHideMdiSwitcherTests
{
    /// <summary>
    /// Returns the first descendant of type T with the given name, and throws if none exists.
    /// </summary>
    private static T Part<T>(Visual visual, string name) where T : Control => visual.GetVisualDescendants().OfType<T>().First(x => x.Name == name);

    /// <summary>Runs the dispatcher, timers included, for the time given; then lets the slide-out animation finish.</summary>
    private static void Run(Window window, int milliseconds)
    {
        // MainLoop keeps running until the token's timeout cancels it, so input and timers are
        // processed for about that many milliseconds of real time.
        Dispatcher.UIThread.MainLoop(new CancellationTokenSource(milliseconds).Token);
        AvaloniaHeadlessPlatform.ForceRenderTimerTick(5);
        // The layout pass after the render ticks makes Bounds reflect the end of the animation.
        window.UpdateLayout();
    }

    /// <summary>
    /// The pointer moves to the point before the press, so the press and release happen where the
    /// pointer is.
    /// </summary>
    private static void Click(Window window, Point point)
    {
        window.MouseMove(point);
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        // Running jobs lets work queued by the input handlers finish before layout is updated and
        // the test reads state.
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
    }

    /// <summary>
    /// Sends one press, a single move by the whole vector, and one release. The asserts take the
    /// whole vector as the change in size or position.
    /// </summary>
    private static void Drag(Window window, Point from, Vector by)
    {
        window.MouseMove(from);
        window.MouseDown(from, MouseButton.Left);
        window.MouseMove(from + by);
        window.MouseUp(from + by, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
    }

    [AvaloniaFact]
    public void PinningAutoHidesToTheSideTheHoveredTabSlidesOutAfterItsDelaysThePopupResizesAndPinningDocksBack()
    {
        var (window, view, site) = Show();
        // Both delays are set to 600 ms, so the later checks at 100 ms and at 800 ms past the
        // hover fall on either side of the delay.
        site.AutoHidePopupOpenDelay = 600;
        site.AutoHidePopupCloseDelay = 600;
        var host = site.PrimaryDockHost!;
        var properties = Named<ToolWindow>(view, "Properties");
        var docked = properties.ParentContainer!;
        var dockedBounds = docked.Bounds;
        var stateChanges = new List<string>();
        site.WindowsStateChanged += (_, e) => stateChanges.AddRange(e.Windows.Select(x => x.Title + " " + x.State));

        // The toggle button on the docked container switches Properties to auto-hide. It goes to
        // the right, the side it was docked on, and a single tab appears there.
        Click(window, Center(Part<Button>(docked, "PART_ToggleAutoHideButton"), window));
        Assert.Equal(DockingWindowState.AutoHide, properties.State);
        Assert.Equal(Dock.Right, properties.GetCurrentSide());
        var tab = host.RightTabStrip.GetVisualDescendants().OfType<AutoHideTabItem>().Single();
        Assert.Equal("Properties", tab.Content);

        window.MouseMove(Center(tab, window));
        // After 100 ms the popup is still closed. After 700 ms more (800 in all, past the 600 ms
        // delay) it shows Properties.
        Run(window, 100);
        Assert.False(host.IsAutoHidePopupOpen);
        Run(window, 700);
        Assert.Same(properties, host.AutoHidePopupToolWindow);
        var popup = host.AutoHidePopupHost!;
        Assert.Same(properties.ParentContainer, popup.GetVisualChildren().OfType<ToolWindowContainer>().Single());
        // The popup's right edge meets the tab strip's left edge, so it slides out from that
        // strip.
        Assert.Equal(host.RightTabStrip.Bounds.X, popup.Bounds.Right, 0);
        // A popup opened by hovering does not activate the window.
        Assert.False(properties.IsActive);

        window.MouseMove(new Point(400, 400));
        // After the pointer leaves, the popup is still open at 100 ms and closed 800 ms later,
        // past the 600 ms close delay.
        Run(window, 100);
        Assert.True(host.IsAutoHidePopupOpen);
        Run(window, 800);
        Assert.False(host.IsAutoHidePopupOpen);
        // Closing the popup detaches the container from the visual tree.
        Assert.Null(properties.ParentContainer!.GetVisualParent());

        // Activating an auto-hidden window opens its popup, here so that its splitter can be
        // dragged.
        properties.Activate(true);
        Run(window, 250);
        var splitter = host.AutoHidePopupHost!.GetVisualChildren().OfType<SplitContainerSplitter>().Single();
        var width = host.AutoHidePopupHost.Bounds.Width;
        // The popup sits on the right, so its splitter is on its left edge. Dragging it 80 to the
        // left widens the popup by 80.
        Drag(window, Center(splitter, window), new Vector(-80, 0));
        Assert.Equal(width + 80, host.AutoHidePopupHost.Bounds.Width, 0);
        // The new width is stored in ContainerAutoHideSize for the next time the window slides
        // out.
        Assert.Equal(properties.ParentContainer!.Bounds.Width, properties.ContainerAutoHideSize.Width, 0);

        // Pinning again docks Properties, closes the popup, hides the now empty right strip, and
        // restores the original docked bounds.
        Click(window, Center(Part<Button>(properties.ParentContainer!, "PART_ToggleAutoHideButton"), window));
        Assert.Equal(DockingWindowState.Docked, properties.State);
        Assert.False(host.IsAutoHidePopupOpen);
        Assert.False(host.RightTabStrip.IsVisible);
        Assert.Equal(dockedBounds, properties.ParentContainer!.Bounds);

        var output = Named<ToolWindow>(view, "Output");
        // Output is auto-hidden through its tab menu command. It goes to the bottom strip.
        site.CreateToolWindowTabDefaultMenu(output).Items.Cast<MenuItem>().Single(x => x.Name == "UICommandToggleWindowAutoHideStateText").Command!.Execute(null);
        window.UpdateLayout();
        Assert.Equal(Dock.Bottom, output.GetCurrentSide());
        Assert.True(host.BottomTabStrip.IsVisible);
        // Each move reports only the windows it changed, a return to an earlier state included
        Assert.Equal(new[] { "Properties AutoHide", "Properties Docked", "Output AutoHide" }, stateChanges);
    }

    [AvaloniaFact]
    public void APopupOpenedByClickHoldsFocusAndStaysOpenUntilFocusMovesElsewhere()
    {
        var (window, view, site) = Show();
        var host = site.PrimaryDockHost!;
        var properties = Named<ToolWindow>(view, "Properties");
        properties.AutoHideCommand.Execute(null);
        window.UpdateLayout();
        var tab = host.RightTabStrip.GetVisualDescendants().OfType<AutoHideTabItem>().Single();

        // Clicking the tab, unlike hovering, activates the window.
        Click(window, Center(tab, window));
        Run(window, 250);
        Assert.True(properties.IsActive);
        window.MouseMove(new Point(400, 400));
        // Default delays apply here. Even 1000 ms with the pointer away does not close a popup
        // that holds focus.
        Run(window, 1000);
        Assert.True(host.IsAutoHidePopupOpen);

        // A click on a document moves focus, which closes the popup at once and deactivates
        // Properties.
        Click(window, Center(Named<DocumentWindow>(view, "Document1"), window));
        Assert.False(host.IsAutoHidePopupOpen);
        Assert.False(properties.IsActive);
    }

    [AvaloniaFact]
    public void StandardMdiShowsDocumentsAsInnerWindowsThatMoveResizeMinimizeMaximizeRestoreAndComeToTheFront()
    {
        var (window, view, site) = Show();
        var document1 = Named<DocumentWindow>(view, "Document1");
        var document2 = Named<DocumentWindow>(view, "Document2");
        // Clicking MdiKindButton switches the workspace to standard MDI. The next test shows that
        // a second click switches back.
        Named<Button>(view, "MdiKindButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        window.UpdateLayout();
        var mdiHost = Assert.IsType<StandardMdiHost>(Named<Workspace>(view, "DocumentWorkspace").Content);
        Assert.Equal(new DockingWindow[] { document1, document2 }, mdiHost.Windows.OrderBy(x => x.Title));
        var frames = mdiHost.GetVisualDescendants().OfType<StandardMdiWindowControl>().ToArray();
        // Each inner frame is matched to its document by DataContext.
        var frame1 = frames.Single(x => x.DataContext == document1);
        var frame2 = frames.Single(x => x.DataContext == document2);

        // The point (30, 8) lies inside the title bar. Since the new position equals the drag
        // vector, the frame started at the host's origin.
        Drag(window, Part<Control>(frame1, "PART_TitleBar").TranslatePoint(new Point(30, 8), window)!.Value, new Vector(100, 50));
        Assert.Same(document1, site.ActiveWindow);
        Assert.True(frame1.ZIndex > frame2.ZIndex);
        Assert.Equal(new Point(100, 50), document1.StandardMdiBounds.Position);
        var size = frame1.Bounds.Size;
        // A drag from 2 units inside the bottom-right corner resizes the frame by (40, 30) and
        // leaves its position unchanged.
        Drag(window, frame1.TranslatePoint(new Point(size.Width - 2, size.Height - 2), window)!.Value, new Vector(40, 30));
        Assert.Equal(new Rect(100, 50, size.Width + 40, size.Height + 30), document1.StandardMdiBounds);
        Assert.Equal(document1.StandardMdiBounds, frame1.Bounds);

        // Maximize fills the host. Restore brings back the saved StandardMdiBounds.
        Click(window, Center(Part<Button>(frame1, "PART_MaximizeButton"), window));
        Assert.Equal(WindowState.Maximized, document1.StandardMdiWindowState);
        Assert.Equal(mdiHost.Bounds.Size, frame1.Bounds.Size);
        Click(window, Center(Part<Button>(frame1, "PART_RestoreButton"), window));
        Assert.Equal(document1.StandardMdiBounds, frame1.Bounds);
        // Minimize sends the frame to the host's bottom-left corner.
        Click(window, Center(Part<Button>(frame1, "PART_MinimizeButton"), window));
        Assert.Equal(mdiHost.Bounds.Height, frame1.Bounds.Bottom, 0);
        Assert.Equal(0, frame1.Bounds.X);

        // Clicking frame2's title bar activates Document2 and raises its ZIndex above frame1.
        Click(window, Part<Control>(frame2, "PART_TitleBar").TranslatePoint(new Point(30, 8), window)!.Value);
        Assert.Same(document2, site.ActiveWindow);
        Assert.True(frame2.ZIndex > frame1.ZIndex);
        // Activating the minimized Document1 restores it to Normal and brings it to the front
        // again.
        document1.Activate(true);
        window.UpdateLayout();
        Assert.Equal(WindowState.Normal, document1.StandardMdiWindowState);
        Assert.True(frame1.ZIndex > frame2.ZIndex);
    }

    [AvaloniaFact]
    public void SwitchingTheMdiKindKeepsTheDocuments()
    {
        var (window, view, site) = Show();
        var workspace = Named<Workspace>(view, "DocumentWorkspace");
        var button = Named<Button>(view, "MdiKindButton");
        var documents = site.DocumentWindows.ToArray();

        // In standard MDI a new document is appended after the existing ones, in order.
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        window.UpdateLayout();
        var document3 = view.NewDocument();
        window.UpdateLayout();
        Assert.Equal(documents.Append(document3), ((StandardMdiHost)workspace.Content!).Windows);

        // Switching back gathers every document into a single tabbed container. The documents are
        // compared as sets because their order is not asserted.
        button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        window.UpdateLayout();
        var container = Assert.IsType<TabbedMdiHost>(workspace.Content).GetVisualDescendants().OfType<TabbedMdiContainer>().Single();
        Assert.Equal(documents.Append<DockingWindow>(document3).ToHashSet(), container.Windows.ToHashSet());
        Assert.All(container.Windows, x => Assert.True(x.IsOpen));
        // The newest document stays active through both switches.
        Assert.Same(document3, site.ActiveWindow);
    }

    [AvaloniaFact]
    public void CtrlTabOpensTheSwitcherTabAndArrowsMoveTheSelectionAndReleasingCtrlActivatesIt()
    {
        var (window, view, site) = Show();
        // Activating these three in order, and running the jobs, makes Document1 the active window
        // and Document2 the one before it.
        Named<ToolWindow>(view, "Output").Activate(true);
        Named<DocumentWindow>(view, "Document2").Activate(true);
        Named<DocumentWindow>(view, "Document1").Activate(true);
        Dispatcher.UIThread.RunJobs();

        // Ctrl+Tab opens the switcher with Document2, the previously active document, selected.
        window.KeyPressQwerty(PhysicalKey.Tab, RawInputModifiers.Control);
        window.UpdateLayout();
        var switcher = site.GetVisualDescendants().OfType<StandardSwitcher>().Single();
        Assert.True(switcher.IsOpen && switcher.IsEffectivelyVisible);
        var items = switcher.GetStackPanel()!.Children.OfType<StandardSwitcherItem>().ToArray();
        string Selected() => ((DockingWindow)items.Single(x => x.IsSelected).DataContext!).Title;
        // Tool windows fill column 0 and documents fill column 1.
        Assert.Equal(new[] { "Output", "Explorer", "Class View", "Properties" }, items.Where(x => Grid.GetColumn(x) == 0).Select(x => ((DockingWindow)x.DataContext!).Title));
        Assert.Equal(new[] { "Document1.txt", "Document2.txt" }, items.Where(x => Grid.GetColumn(x) == 1).Select(x => ((DockingWindow)x.DataContext!).Title));
        Assert.Equal("Document2.txt", Selected());

        // A second Tab moves past the last document to the first tool window.
        window.KeyPressQwerty(PhysicalKey.Tab, RawInputModifiers.Control);
        Assert.Equal("Output", Selected());
        // Up from the top of column 0 wraps around to its last item.
        window.KeyPressQwerty(PhysicalKey.ArrowUp, RawInputModifiers.Control);
        Assert.Equal("Properties", Selected());
        // Right from the fourth row lands on the last document, because column 1 holds only two
        // items.
        window.KeyPressQwerty(PhysicalKey.ArrowRight, RawInputModifiers.Control);
        Assert.Equal("Document2.txt", Selected());
        // Left from row 1 keeps the row, giving Explorer.
        window.KeyPressQwerty(PhysicalKey.ArrowLeft, RawInputModifiers.Control);
        Assert.Equal("Explorer", Selected());
        // Moving the selection does not activate anything yet.
        Assert.Same(Named<DocumentWindow>(view, "Document1"), site.ActiveWindow);

        // Releasing Ctrl closes the switcher and activates the selected window.
        window.KeyReleaseQwerty(PhysicalKey.ControlLeft, RawInputModifiers.None);
        Dispatcher.UIThread.RunJobs();
        Assert.False(switcher.IsOpen);
        Assert.Same(Named<ToolWindow>(view, "Explorer"), site.ActiveWindow);
    }
}
