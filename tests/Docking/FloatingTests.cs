/*
 * Drives tool and document windows of the example's docking view into floating windows and back
 * with simulated mouse input on title bars and tabs. It also covers the site's snap distance
 * between floating windows and the preview that tabbed dragging shows. Each test opens a fresh
 * view through the shared harness. The helpers here locate the floating top level, the title bar
 * part and screen points. Pointer moves and releases are sent to whichever window owns the drag at
 * the time, and each move is settled before the next step. A drag only reaches the dock guides
 * after more than one move, so helpers repeat the last move.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Xunit;
using static Tests.Docking.DockingViewHarness;

namespace Tests.Docking;

/// <summary>Floating tool windows and docking them back by dragging onto dock guides, in the example's docking view.</summary>
public class FloatingTests
{
    /// <summary>
    /// A floating docking window lives in its own top level, and that top level is found from the
    /// control.
    /// </summary>
    private static Window FloatingWindow(Control control) => (Window)TopLevel.GetTopLevel(control)!;

    /// <summary>
    /// Looks among the visual descendants of the window's container for the single control named
    /// PART_TitleBar. Single throws if there is none or more than one.
    /// </summary>
    private static Control TitleBar(DockingWindow window) => window.ParentContainer!.GetVisualDescendants().OfType<Control>().Single(x => x.Name == "PART_TitleBar");

    /// <summary>The screen point at the given offset from the top-left corner of the control.</summary>
    private static PixelPoint ScreenPoint(Control control, double x, double y) => control.PointToScreen(new Point(x, y));

    /// <summary>
    /// Moves the mouse to a screen point given in the window's client coordinates, then settles
    /// that window so the move is handled before the next one.
    /// </summary>
    private static void MoveTo(Window window, PixelPoint screenPoint)
    {
        window.MouseMove(window.PointToClient(screenPoint));
        Settle(window);
    }

    [AvaloniaFact]
    public void DoubleClickOnTheTitleBarFloatsAToolWindowInItsOwnWindowAndDocksItBack()
    {
        var (window, view, site) = Show();
        var properties = view.FindControl<ToolWindow>("Properties")!;
        var container = properties.ParentContainer!;
        var size = container.Bounds.Size;

        // Offset 20, 8 lies inside the title bar, a little in from its left edge.
        var point = TitleBar(properties).TranslatePoint(new Point(20, 8), window)!.Value;
        // Two press and release pairs at the same point form the double click that makes the
        // window float.
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Settle(window);

        Assert.True(properties.IsFloating);
        Assert.True(properties.ParentContainer!.IsActive);
        Assert.False(container.IsActive);
        var floatingHost = Assert.Single(site.FloatingDockHosts);
        Assert.Same(floatingHost, properties.DockHost);
        Assert.True(floatingHost.IsFloatingWindowShown);
        var floatingWindow = FloatingWindow(properties);
        Assert.NotSame(window, floatingWindow);
        // The floating window is expected to be 2 wider than the docked container was. Precision 0
        // compares the two widths rounded to whole units.
        Assert.Equal(size.Width + 2, floatingWindow.Width, 0);

        point = TitleBar(properties).TranslatePoint(new Point(20, 8), floatingWindow)!.Value;
        IPointer? pointer = null;
        // A tunnelling handler that also sees handled events records the pointer of the next
        // press, even if the title bar handles that press itself.
        floatingWindow.AddHandler(InputElement.PointerPressedEvent, (_, e) => pointer = e.Pointer, RoutingStrategies.Tunnel, true);
        floatingWindow.MouseDown(point, MouseButton.Left);
        floatingWindow.MouseUp(point, MouseButton.Left);
        // The second click of this double click is pressed but never released, and the assertion
        // at the end depends on that.
        floatingWindow.MouseDown(point, MouseButton.Left);
        Settle(window);

        Assert.False(properties.IsFloating);
        Assert.Same(container, properties.ParentContainer);
        Assert.Empty(site.FloatingDockHosts);
        Assert.False(floatingWindow.IsVisible);
        // Its window hid with the button down: the press frees the pointer, or the next press (where windows share it) goes to the hidden window
        Assert.Null(pointer!.Captured);
    }

    [AvaloniaFact]
    public void DraggingATitleBarOutFloatsTheWindowWhichDocksOnlyWhenDroppedOnAGuide()
    {
        var (window, view, site) = Show();
        var properties = view.FindControl<ToolWindow>("Properties")!;
        var output = view.FindControl<ToolWindow>("Output")!;
        var documents = view.FindControl<DocumentWindow>("Document1")!.ParentContainer!;

        // Dragged out by its docked title bar, a floating window follows the pointer
        var press = TitleBar(properties).TranslatePoint(new Point(20, 8), window)!.Value;
        window.MouseDown(press, MouseButton.Left);
        // The first move, 30 left and 20 down, pulls the title bar out of its docked place and
        // starts the floating drag.
        MoveTo(window, window.PointToScreen(press + new Point(-30, 20)));
        var drop = ScreenPoint(documents, 40, 200);
        // Stopping 10, 10 short of the drop point makes the last move a known step of exactly 10,
        // 10.
        MoveTo(window, drop - new PixelVector(10, 10));
        Assert.True(properties.IsFloating);
        var floatingWindow = FloatingWindow(properties);
        var position = floatingWindow.Position;
        MoveTo(window, drop);
        // The floating window moves by the same 10, 10 as the pointer, so it stays under the
        // pointer.
        Assert.Equal(position + new PixelVector(10, 10), floatingWindow.Position);

        // Dropped where no guide is, it stays floating
        window.MouseUp(window.PointToClient(drop), MouseButton.Left);
        // Both windows are settled because the drop changes the floating window as well as the
        // main one.
        Settle(window, floatingWindow);
        Assert.True(properties.IsFloating);
        Assert.True(floatingWindow.IsVisible);

        // Dragged by its title bar onto the center guide of Output's container, it docks there as a tab
        var outputContainer = output.ParentContainer!;
        // The centre of Output's container is where its centre guide appears.
        DragTitleBar(properties, ScreenPoint(outputContainer, outputContainer.Bounds.Width / 2, outputContainer.Bounds.Height / 2));
        Settle(window);

        Assert.False(properties.IsFloating);
        Assert.Same(outputContainer, properties.ParentContainer);
        // Properties is added as a tab after Output.
        Assert.Equal(new DockingWindow[] { output, properties }, outputContainer.Windows);
        Assert.Empty(site.FloatingDockHosts);
        // The floating window is hidden rather than closed, so its IsVisible can still be read.
        Assert.False(floatingWindow.IsVisible);
    }

    /// <summary>Drags a floating window by its title bar to the screen point and drops it there.</summary>
    private static void DragTitleBar(DockingWindow dockingWindow, PixelPoint target)
    {
        // The drag has to start on the floating window that holds the docking window, not on the
        // main window.
        var floatingWindow = FloatingWindow(dockingWindow);
        floatingWindow.MouseDown(TitleBar(dockingWindow).TranslatePoint(new Point(20, 8), floatingWindow)!.Value, MouseButton.Left);
        // The first move starts the drag, the next shows the guides, the last one hits them once laid out
        MoveTo(floatingWindow, target);
        MoveTo(floatingWindow, target);
        MoveTo(floatingWindow, target);
        // The button is released at the target. Callers settle afterwards before they assert.
        floatingWindow.MouseUp(floatingWindow.PointToClient(target), MouseButton.Left);
    }

    [AvaloniaFact]
    public void DroppingOnTheOuterLeftGuideDocksAtTheLeftOfTheSite()
    {
        var (window, view, site) = Show();
        var properties = view.FindControl<ToolWindow>("Properties")!;
        // Properties is floated with the Make Floating command of its tab's default menu, which is
        // quicker than dragging it out.
        site.CreateToolWindowTabDefaultMenu(properties).Items.Cast<MenuItem>().Single(x => x.Name == "UICommandMakeFloatingWindowText").Command!.Execute(null);
        Settle(window);

        // The target is 24 in from the primary dock host's left edge at half its height, the spot
        // where the test expects the outer left guide.
        DragTitleBar(properties, ScreenPoint(site.PrimaryDockHost!, 8 + 16, site.PrimaryDockHost!.Bounds.Height / 2));
        Settle(window);

        Assert.False(properties.IsFloating);
        Assert.Equal(Dock.Left, properties.GetCurrentSide());
        // Docking at the left of the site makes the container the first child of the root split
        // container.
        Assert.Same(properties.ParentContainer, ((SplitContainer)site.PrimaryDockHost.Child!).Children[0]);
    }

    [AvaloniaFact]
    public void AFloatingWindowSnapsToAnotherWithinTheSnapDistanceOnly()
    {
        var (window, view, site) = Show();
        // Floats a tool window with its tab menu command and returns it after the layout settles.
        ToolWindow Float(string name)
        {
            var toolWindow = view.FindControl<ToolWindow>(name)!;
            site.CreateToolWindowTabDefaultMenu(toolWindow).Items.Cast<MenuItem>().Single(x => x.Name == "UICommandMakeFloatingWindowText").Command!.Execute(null);
            Settle(window);
            return toolWindow;
        }
        var explorerWindow = FloatingWindow(Float("Explorer"));
        var output = Float("Output");
        var outputWindow = FloatingWindow(output);
        // Places the two floating windows well apart, so only the drags below bring them near each
        // other.
        explorerWindow.Position = new PixelPoint(100, 100);
        outputWindow.Position = new PixelPoint(600, 400);
        Settle(explorerWindow, outputWindow);
        // The screen x of Explorer's right edge. The width is truncated to whole pixels.
        var explorerRight = explorerWindow.Position.X + (int)explorerWindow.Bounds.Width;

        // The first press is at x 30, because pressX is raised by 20 before each use.
        var pressX = 10;
        // Drags Output horizontally by dx pixels. The first move starts the drag, the second
        // places the window, and then the button is released.
        void DragOutputBy(int dx)
        {
            // Each press somewhere else on the title bar, so that no two make a double click
            var start = TitleBar(output).TranslatePoint(new Point(pressX += 20, 8), outputWindow)!.Value;
            var target = outputWindow.PointToScreen(start) + new PixelVector(dx, 0);
            outputWindow.MouseDown(start, MouseButton.Left);
            MoveTo(outputWindow, target);
            MoveTo(outputWindow, target);
            outputWindow.MouseUp(outputWindow.PointToClient(target), MouseButton.Left);
            Settle(outputWindow);
        }

        Assert.Equal(10, site.MagnetismSnapDistance);
        // Leaves a gap of 15 to Explorer's right edge. That is more than the snap distance of 10,
        // so the window stays exactly where it was dropped.
        DragOutputBy(explorerRight + 15 - outputWindow.Position.X);
        Assert.Equal(explorerRight + 15, outputWindow.Position.X);
        // Moving 6 to the left narrows the gap from 15 to 9. That is within 10, so Output snaps
        // flush against Explorer.
        DragOutputBy(-6);
        Assert.Equal(explorerRight, outputWindow.Position.X);

        // A snap distance of 0 turns snapping off. The next drag opens a gap of 4, and the window
        // stays there.
        site.MagnetismSnapDistance = 0;
        DragOutputBy(4);
        Assert.Equal(explorerRight + 4, outputWindow.Position.X);
    }

    /// <summary>Presses the window's tab at the offset and drags it out of the tab strip to the screen point.</summary>
    private static void DragTabOut(Window window, DockingWindow dockingWindow, double x, PixelPoint target)
    {
        // Finds the tab item whose content is the docking window, inside that window's container.
        var tab = dockingWindow.ParentContainer!.GetVisualDescendants().OfType<AdvancedTabItem>().Single(x => x.Content == dockingWindow);
        var press = tab.TranslatePoint(new Point(x, 5), window)!.Value;
        window.MouseDown(press, MouseButton.Left);
        // Moving 40 up from the press takes the tab out of the strip. The two moves to the target
        // then carry the drag there, the second hitting guides that the first made appear.
        MoveTo(window, window.PointToScreen(press + new Point(0, -40)));
        MoveTo(window, target);
        // The button is left down, and the caller releases it where it wants to drop.
        MoveTo(window, target);
    }

    [AvaloniaFact]
    public void AFloatingDocumentDraggedByItsTabDocksOnTheCenterGuideOfTheDocuments()
    {
        var (window, view, site) = Show();
        var document2 = view.FindControl<DocumentWindow>("Document2")!;
        var documents = view.FindControl<DocumentWindow>("Document1")!.ParentContainer!;
        // Dragging Document2's tab out and dropping it 40, 200 inside the documents, away from any
        // guide, makes it float.
        DragTabOut(window, document2, 10, ScreenPoint(documents, 40, 200));
        window.MouseUp(window.PointToClient(ScreenPoint(documents, 40, 200)), MouseButton.Left);
        Settle(window);
        var floatingWindow = FloatingWindow(document2);
        Assert.True(document2.IsFloating);

        // The only tab of a floating window drags that window, which stays under the pointer
        var center = ScreenPoint(documents, documents.Bounds.Width / 2, documents.Bounds.Height / 2);
        // The floating window has one tab, so dragging that tab moves the whole floating window
        // instead of tearing the tab out again.
        DragTabOut(floatingWindow, document2, 10, center);
        // The document is still in the same floating window during the drag.
        Assert.Same(floatingWindow, FloatingWindow(document2));
        floatingWindow.MouseUp(floatingWindow.PointToClient(center), MouseButton.Left);
        Settle(window);

        Assert.False(document2.IsFloating);
        Assert.Same(documents, document2.ParentContainer);
        Assert.Empty(site.FloatingDockHosts);
    }

    [AvaloniaFact]
    public void AToolWindowThatCannotFloatDocksOnAGuideAndElseStaysWhereItWas()
    {
        var (window, view, site) = Show();
        var classView = view.FindControl<ToolWindow>("ClassView")!;
        var explorer = view.FindControl<ToolWindow>("Explorer")!;
        var container = classView.ParentContainer!;
        // ClassView cannot float, so dragging it out never creates a floating host.
        Assert.False(classView.CanFloatResolved);

        // Dropped where no guide is, it stays in its container and no floating host is left
        var drop = ScreenPoint(view.FindControl<DocumentWindow>("Document1")!.ParentContainer!, 40, 200);
        DragTabOut(window, classView, 10, drop);
        // During the drag it stays docked, since it may not float.
        Assert.False(classView.IsFloating);
        window.MouseUp(window.PointToClient(drop), MouseButton.Left);
        Settle(window);
        Assert.Same(container, classView.ParentContainer);
        // Dropping away from a guide leaves the order of the tabs unchanged.
        Assert.Equal(new DockingWindow[] { explorer, classView }, container.Windows);
        Assert.Empty(site.FloatingDockHosts);

        // Dropped on the center guide of Output's container, it docks there as a tab
        var outputContainer = view.FindControl<ToolWindow>("Output")!.ParentContainer!;
        var center = ScreenPoint(outputContainer, outputContainer.Bounds.Width / 2, outputContainer.Bounds.Height / 2);
        DragTabOut(window, classView, 20, center);
        window.MouseUp(window.PointToClient(center), MouseButton.Left);
        Settle(window);
        Assert.Same(outputContainer, classView.ParentContainer);
        // Explorer is now the only window left in ClassView's former container.
        Assert.Equal(new DockingWindow[] { explorer }, container.Windows);
        Assert.False(classView.IsFloating);
        Assert.Empty(site.FloatingDockHosts);
    }

    [AvaloniaFact]
    public void WithTabbedDraggingAWindowStaysUntilDroppedAndFloatsWhereItsPreviewWas()
    {
        var (window, view, site) = Show();
        // With tabbed dragging the docking window stays docked while a separate preview follows
        // the pointer.
        site.IsTabbedDraggingEnabled = true;
        var properties = view.FindControl<ToolWindow>("Properties")!;
        var container = properties.ParentContainer!;
        var previews = new System.Collections.Generic.List<FloatPreview>();
        // The class handler sees every FloatPreview that loads anywhere. Disposing it when the
        // test ends keeps it from collecting previews in later tests.
        using var _ = Control.LoadedEvent.AddClassHandler<FloatPreview>((x, _) => previews.Add(x));

        var press = TitleBar(properties).TranslatePoint(new Point(20, 8), window)!.Value;
        window.MouseDown(press, MouseButton.Left);
        // The drop point is 300 left and 100 down from the press, outside the Properties
        // container.
        var drop = window.PointToScreen(press + new Point(-300, 100));
        MoveTo(window, window.PointToScreen(press + new Point(-30, 20)));
        MoveTo(window, drop);
        Assert.Same(container, properties.ParentContainer);
        // Exactly one preview was loaded, and it is shown in a window of its own.
        var preview = Assert.Single(previews);
        var previewWindow = FloatingWindow(preview);
        Assert.True(previewWindow.IsVisible);
        var previewPosition = previewWindow.Position;

        // On release the preview hides, and the docking window floats at the position where the
        // preview was.
        window.MouseUp(window.PointToClient(drop), MouseButton.Left);
        Settle(window);
        Assert.False(previewWindow.IsVisible);
        Assert.True(properties.IsFloating);
        Assert.Equal(previewPosition, FloatingWindow(properties).Position);
        Assert.Single(site.FloatingDockHosts);
    }
}
