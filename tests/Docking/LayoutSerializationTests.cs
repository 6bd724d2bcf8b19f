/*
 * Checks that the example view's SaveLayout and RestoreLayout bring back the docking state of tool
 * and document windows. Tests change the layout, save it, change it again and restore it, then
 * compare states, sides, containers and screen positions. Documents that were closed after the
 * save are not recreated by the restore, but they come back in their saved place when OpenNotes
 * creates them again. Tab menu commands are run by the names of their menu items instead of by
 * clicking.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using Xunit;
using static Tests.Docking.DockingViewHarness;

namespace Tests.Docking;

/// <summary>Saving and restoring the docking layout, in the example's docking view.</summary>
public class LayoutSerializationTests
{
    /// <summary>
    /// The x coordinate of the control's top-left corner in its own top level, used to compare
    /// left-to-right order.
    /// </summary>
    private static double Left(Control control) => control.TranslatePoint(default, TopLevel.GetTopLevel(control)!)!.Value.X;

    /// <summary>
    /// Runs the command of the tab default menu item with the given name. Single throws if that
    /// item is not in the menu.
    /// </summary>
    private static void Run(DockSite site, ToolWindow toolWindow, string menuItemName)
        => site.CreateToolWindowTabDefaultMenu(toolWindow).Items.Cast<MenuItem>().Single(x => x.Name == menuItemName).Command!.Execute(null);

    [AvaloniaFact]
    public void RestoringASavedLayoutPutsMovedFloatedAutoHiddenAndClosedWindowsBack()
    {
        var (window, view, site) = Show();
        var explorer = view.FindControl<ToolWindow>("Explorer")!;
        var classView = view.FindControl<ToolWindow>("ClassView")!;
        var properties = view.FindControl<ToolWindow>("Properties")!;
        var output = view.FindControl<ToolWindow>("Output")!;
        // Three changes are saved: Properties floats, Output auto-hides and Explorer is closed.
        Run(site, properties, "UICommandMakeFloatingWindowText");
        output.AutoHideCommand.Execute(null);
        explorer.Close();
        Settle(window);
        var saved = view.SaveLayout();

        // Each saved change is undone, and ClassView is also moved to the right, so the restore
        // has four things to put back.
        Run(site, properties, "UICommandMakeDockedWindowText");
        Run(site, output, "UICommandMakeDockedWindowText");
        explorer.Activate(true);
        classView.DockTo(site.PrimaryDockHost, Dock.Right);
        Settle(window);
        Assert.False(properties.IsFloating);
        Assert.Equal(DockingWindowState.Docked, output.State);

        // RestoreLayout takes no argument and restores the layout that the last SaveLayout stored.
        view.RestoreLayout();
        Settle(window);
        Assert.True(properties.IsFloating);
        Assert.True(Assert.Single(site.FloatingDockHosts).IsFloatingWindowShown);
        Assert.Equal(DockingWindowState.AutoHide, output.State);
        Assert.Equal(Dock.Bottom, output.GetCurrentSide());
        Assert.False(explorer.IsOpen);
        Assert.Equal(Dock.Left, classView.GetCurrentSide());
        // A second save gives a layout equal to the first one, so the restore lost nothing that
        // saving records.
        Assert.Equal(saved, view.SaveLayout());

        // The closed window's breadcrumb came back with the layout: it reopens beside Class View, where it was
        explorer.Activate(true);
        Settle(window);
        Assert.Equal(new DockingWindow[] { explorer, classView }, classView.ParentContainer!.Windows);
    }

    [AvaloniaFact]
    public void ASavedDocumentThatIsNotOpenIsLazyLoadedWhenItIsCreatedOnDemand()
    {
        var (window, view, site) = Show();
        var document1 = view.FindControl<DocumentWindow>("Document1")!;
        var notes = view.OpenNotes();
        notes.FileName = "notes.txt";
        // Docking Notes to the right of Document1 puts it in a separate container, as the
        // assertion that follows checks.
        notes.DockTo(document1, Dock.Right);
        Settle(window);
        Assert.NotSame(document1.ParentContainer, notes.ParentContainer);
        view.SaveLayout();
        notes.Close();
        Settle(window);
        Assert.DoesNotContain(notes, site.DocumentWindows);

        view.RestoreLayout();
        Settle(window);
        // The restore does not create the closed Notes document.
        Assert.DoesNotContain(site.DocumentWindows, x => x.Title == "Notes.txt");

        // OpenNotes creates a new instance, and it takes its saved place in a tabbed container to
        // the right of Document1's.
        var restoredNotes = view.OpenNotes();
        Settle(window);
        Assert.NotSame(notes, restoredNotes);
        Assert.Equal("notes.txt", restoredNotes.FileName);
        Assert.IsType<TabbedMdiContainer>(restoredNotes.ParentContainer);
        Assert.NotSame(document1.ParentContainer, restoredNotes.ParentContainer);
        Assert.True(Left(restoredNotes.ParentContainer!) > Left(document1.ParentContainer!));
    }

    [AvaloniaFact]
    public void ASavedFloatingDocumentThatIsNotOpenIsCreatedOnDemandInItsFloatingWindow()
    {
        var (window, view, site) = Show();
        var notes = view.OpenNotes();
        Settle(window);
        var tab = notes.ParentContainer!.GetVisualDescendants().OfType<AdvancedTabItem>().Single(x => x.Content == notes);
        var press = tab.TranslatePoint(new Point(10, 5), window)!.Value;
        // Pressing the tab and releasing it 150 lower, after one move, tears the Notes tab out
        // into a floating window.
        window.MouseDown(press, MouseButton.Left);
        window.MouseMove(press + new Point(0, 150));
        window.MouseUp(press + new Point(0, 150), MouseButton.Left);
        Settle(window);
        Assert.True(notes.IsFloating);
        view.SaveLayout();
        notes.Close();
        Settle(window);

        view.RestoreLayout();
        Settle(window);
        // The restore may record a floating host for Notes, but no floating window is shown while
        // the document is not open.
        Assert.DoesNotContain(site.FloatingDockHosts, x => x.IsFloatingWindowShown);

        var restoredNotes = view.OpenNotes();
        Settle(window);
        Assert.True(restoredNotes.IsFloating);
        // Reopened, Notes goes back into its saved floating window, which is now shown.
        Assert.True(Assert.Single(site.FloatingDockHosts).IsFloatingWindowShown);
    }
}
