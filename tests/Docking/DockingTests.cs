/*
 * Checks the core docking behaviour of the example's docking view: splitter resizing, tabbed
 * documents, the site's open, close and activation events, the tool window title bar and its keys,
 * moving windows with DockTo and AttachTo, floating and re-docking through the default tab menu,
 * how docking to a side reshapes the root split, and removing and restoring containers. Each test
 * opens a fresh view with Show, acts through raw mouse or key input or through the docking API,
 * and calls Settle before it reads bounds, parents or site state.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using Xunit;
using static Tests.Docking.DockingViewHarness;

namespace Tests.Docking;

/// <summary>The docking jobs, run in the example's own docking view.</summary>
public class DockingTests
{
    [AvaloniaFact]
    public void SplitterDragResizesTheDockedToolWindows()
    {
        var (window, view, _) = Show();
        var explorerContainer = Named<ToolWindow>(view, "Explorer").ParentContainer!;
        var before = explorerContainer.Bounds.Width;
        // Among the siblings, the splitter whose ElementBefore is Explorer's container is the one
        // on its right-hand edge.
        var splitter = explorerContainer.GetVisualParent()!.GetVisualChildren().OfType<SplitContainerSplitter>()
            .First(x => x.ElementBefore == explorerContainer);

        var start = Center(splitter, window);
        // Press, a single 60-unit move and release. Explorer's container must widen by exactly 60.
        window.MouseDown(start, MouseButton.Left);
        window.MouseMove(start + new Point(60, 0));
        window.MouseUp(start + new Point(60, 0), MouseButton.Left);
        Settle(window);

        Assert.Equal(before + 60, explorerContainer.Bounds.Width, 0);
    }

    [AvaloniaFact]
    public void DocumentsOpenAsTabsActivateOnSelectionAndCloseWithTheTabCloseButton()
    {
        var (window, view, site) = Show();
        var document1 = Named<DocumentWindow>(view, "Document1");
        var document2 = Named<DocumentWindow>(view, "Document2");
        // The cast holds because the documents start out in a tabbed container.
        var container = (TabbedMdiContainer)document1.ParentContainer!;
        var tab2 = container.GetAllTabItems().OfType<AdvancedTabItem>().Single(x => x.Content == document2);

        // Pressing and releasing on a tab selects it and activates its document.
        window.MouseDown(Center(tab2, window), MouseButton.Left);
        window.MouseUp(Center(tab2, window), MouseButton.Left);
        Settle(window);
        Assert.Same(document2, site.ActiveWindow);
        Assert.Same(document2, container.SelectedWindow);

        // NewDocument places the document in the same container and makes it active.
        var document3 = view.NewDocument();
        Settle(window);
        Assert.Same(container, document3.ParentContainer);
        Assert.Same(document3, site.ActiveWindow);

        var closed = new List<DockingWindow>();
        site.WindowsClosed += (_, e) => closed.AddRange(e.Windows);
        // The close button is found inside the document's own tab, in that tab's template.
        var closeButton = container.GetAllTabItems().OfType<AdvancedTabItem>().Single(x => x.Content == document3)
            .GetVisualDescendants().OfType<Button>().Single(x => x.Name == "PART_CloseButton");
        window.MouseDown(Center(closeButton, window), MouseButton.Left);
        window.MouseUp(Center(closeButton, window), MouseButton.Left);
        Settle(window);

        // WindowsClosed is raised once, listing only document3. The other two stay, in their
        // order.
        Assert.Equal(new[] { document3 }, closed);
        Assert.False(document3.IsOpen);
        Assert.DoesNotContain(document3, site.DocumentWindows);
        Assert.Equal(new DockingWindow[] { document1, document2 }, container.Windows);
    }

    [AvaloniaFact]
    public void ToolWindowsOpenActivateCloseAndCloseAllRaiseTheSiteEvents()
    {
        var (window, view, site) = Show();
        var events = new List<string>();
        site.WindowsOpened += (_, e) => events.Add("opened " + string.Join(",", e.Windows.Select(x => x.Title)));
        site.WindowsClosed += (_, e) => events.Add("closed " + string.Join(",", e.Windows.Select(x => x.Title)));
        site.WindowActivated += (_, e) => events.Add("activated " + e.Window.Title);
        var output = Named<ToolWindow>(view, "Output");

        // Close returns true here, and the window stops being open.
        Assert.True(output.Close());
        Assert.False(output.IsOpen);
        // Activating a closed window reopens it, so "opened" is raised before "activated".
        output.Activate(true);
        Settle(window);
        Assert.True(output.IsOpen);
        Assert.True(output.IsActive);
        Assert.Equal(new[] { "closed Output", "opened Output", "activated Output" }, events);

        // After CloseAll(true) the tool windows remain in ToolWindows but are closed, while the
        // documents are removed from DocumentWindows.
        site.CloseAll(true);
        Settle(window);
        Assert.DoesNotContain(site.ToolWindows, x => x.IsOpen);
        Assert.Empty(site.DocumentWindows);
        Assert.Null(site.ActiveWindow);
    }

    [AvaloniaFact]
    public void TitleBarShowsTitleAndActiveStateAndItsOptionsMenuAndShiftEscapeWork()
    {
        var (window, view, site) = Show();
        var properties = Named<ToolWindow>(view, "Properties");
        var container = properties.ParentContainer!;
        var title = container.GetVisualDescendants().OfType<TextBlock>().Single(x => x.Name == "PART_Title");
        Assert.Equal("Properties", title.Text);
        Assert.True(container.GetVisualDescendants().OfType<Control>().Single(x => x.Name == "PART_TitleBar").IsVisible);

        properties.Activate(true);
        Settle(window);
        Assert.True(container.IsActive);
        // The container marks its active state with the ":active" pseudo-class.
        Assert.Contains(":active", container.Classes);

        var menus = new List<MenuFlyout>();
        site.MenuOpening += (_, e) => menus.Add(e.Menu);
        var optionsButton = container.GetVisualDescendants().OfType<Button>().Single(x => x.Name == "PART_OptionsButton");
        window.MouseDown(Center(optionsButton, window), MouseButton.Left);
        window.MouseUp(Center(optionsButton, window), MouseButton.Left);
        Settle(window);
        var menu = (MenuFlyout)optionsButton.Flyout!;
        Assert.True(menu.IsOpen);
        // The underscores in the headers mark access keys.
        Assert.Equal(new[] { "_Dock", "Fl_oat", "Auto _Hide", "Document Wi_ndow", "_Close" }, menu.Items.Cast<MenuItem>().Select(x => x.Header));
        menu.Hide();

        // Properties is focused first so the key press reaches it. Alt+Minus opens a second menu,
        // and MenuOpening is recorded for both.
        properties.Focus();
        window.KeyPress(Key.OemMinus, RawInputModifiers.Alt);
        Settle(window);
        Assert.Equal(2, menus.Count);
        Assert.True(menus[1].IsOpen);
        menus[1].Hide();

        properties.Focus();
        // Shift+Escape closes the focused tool window.
        window.KeyPress(Key.Escape, RawInputModifiers.Shift);
        Settle(window);
        Assert.False(properties.IsOpen);
    }

    [AvaloniaFact]
    public void TheEngineMovesToolWindowsToAnotherSideOrContainer()
    {
        var (window, view, site) = Show();
        var properties = Named<ToolWindow>(view, "Properties");
        var output = Named<ToolWindow>(view, "Output");
        var oldContainer = properties.ParentContainer!;

        // DockTo on the left gives Properties a new container whose left edge is at or before
        // Explorer's, within one unit.
        properties.DockTo(site.PrimaryDockHost!, Dock.Left);
        Settle(window);
        Assert.NotSame(oldContainer, properties.ParentContainer);
        Assert.Equal(Dock.Left, properties.GetCurrentSide());
        Assert.True(properties.ParentContainer!.Bounds.X < Named<ToolWindow>(view, "Explorer").ParentContainer!.Bounds.X + 1);

        // AttachTo appends Properties after Output in Output's container.
        properties.AttachTo(output.ParentContainer!);
        Settle(window);
        Assert.Same(output.ParentContainer, properties.ParentContainer);
        Assert.Equal(new DockingWindow[] { output, properties }, output.ParentContainer!.Windows);
    }

    [AvaloniaFact]
    public void TheMenusDockCommandPutsAFloatingToolWindowBackInItsContainer()
    {
        var (window, view, site) = Show();
        var output = Named<ToolWindow>(view, "Output");
        var container = output.ParentContainer!;
        MenuItem Item(string name) => site.CreateToolWindowTabDefaultMenu(output).Items.Cast<MenuItem>().Single(x => x.Name == name);

        // Floating moves Output into a separate floating dock host.
        Item("UICommandMakeFloatingWindowText").Command!.Execute(null);
        Settle(window);
        Assert.True(output.IsFloating);
        Assert.NotSame(site.PrimaryDockHost, output.DockHost);

        var dock = Item("UICommandMakeDockedWindowText");
        Assert.True(dock.IsEnabled);
        // The dock command returns Output to its former container and removes the floating host.
        dock.Command!.Execute(null);
        Settle(window);
        Assert.False(output.IsFloating);
        Assert.Same(container, output.ParentContainer);
        Assert.Empty(site.FloatingDockHosts);
    }

    [AvaloniaFact]
    public void DockingToASideWrapsTheRootInASplitOfThatOrientationOrReusesIt()
    {
        var (window, view, site) = Show();
        // The root split starts out vertical.
        var root = (SplitContainer)site.PrimaryDockHost!.Child!;
        Assert.Equal(Orientation.Vertical, root.Orientation);

        // Docking to the left wraps the old root in a new horizontal split, with the old root as
        // its second child.
        Named<ToolWindow>(view, "Properties").DockTo(site.PrimaryDockHost, Dock.Left);
        Settle(window);
        var newRoot = (SplitContainer)site.PrimaryDockHost.Child!;
        Assert.Equal(Orientation.Horizontal, newRoot.Orientation);
        Assert.Same(root, newRoot.Children[1]);

        // A horizontal root is reused for a right-hand dock, which adds a third child instead of
        // wrapping again.
        Named<ToolWindow>(view, "Output").DockTo(site.PrimaryDockHost, Dock.Right);
        Settle(window);
        Assert.Same(newRoot, site.PrimaryDockHost.Child);
        Assert.Equal(3, newRoot.Children.Count);
    }

    [AvaloniaFact]
    public void ClosingTheLastWindowOfAContainerRemovesIt()
    {
        var (window, view, site) = Show();
        var output = Named<ToolWindow>(view, "Output");
        var container = output.ParentContainer!;
        output.Close();
        Settle(window);
        // The emptied container is hidden, and Explorer's container takes the host's full height.
        Assert.False(container.IsVisible);
        Assert.Equal(site.PrimaryDockHost!.Bounds.Height, Named<ToolWindow>(view, "Explorer").ParentContainer!.Bounds.Height, 0);

        site.CloseAll(false);
        Settle(window);
        // After CloseAll(false) the container is also detached from the visual tree.
        Assert.Null(container.GetVisualParent());
    }

    [AvaloniaFact]
    public void ReopeningAClosedToolWindowPutsItBackWhereItWas()
    {
        var (window, view, _) = Show();
        var explorer = Named<ToolWindow>(view, "Explorer");
        var container = explorer.ParentContainer!;
        explorer.Close();
        Settle(window);
        // Closing Explorer leaves ClassView alone in the shared container.
        Assert.Equal(new DockingWindow[] { Named<ToolWindow>(view, "ClassView") }, container.Windows);

        explorer.Activate(true);
        Settle(window);
        Assert.Same(container, explorer.ParentContainer);
        // Reactivating Explorer puts it back in the same container at index 0, where it was
        // before.
        Assert.Equal(0, explorer.GetIndexInContainer());
    }
}
