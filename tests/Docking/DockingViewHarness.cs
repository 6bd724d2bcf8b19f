/*
 * Opens the example's docking view in a headless 1200 by 800 window and gives the docking tests
 * their shared lookups and settle step. Show runs the pending dispatcher jobs before it returns,
 * so the view's named controls are laid out when a test first reads them. Tests call Settle after
 * simulated input so that queued work and layout are done before they assert.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;
using ExampleApp.Views;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace Tests.Docking;

/// <summary>Shows the example's docking view in a window; the helpers that the docking tests share.</summary>
internal static class DockingViewHarness
{
    public static (Window Window, DockingView View, DockSite Site) Show()
    {
        var view = new DockingView();
        var window = new Window { Content = view, Width = 1200, Height = 800 };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        // The dock site is the control named "Site" inside the view. The null-forgiving operator
        // means a missing name fails later, as a null reference.
        return (window, view, view.FindControl<DockSite>("Site")!);
    }

    public static T Named<T>(DockingView view, string name) where T : Control => view.FindControl<T>(name)!;

    public static void Settle(params Window[] windows)
    {
        Dispatcher.UIThread.RunJobs();
        foreach (var window in windows)
            window.UpdateLayout();
    }

    /// <summary>
    /// Takes the centre of the visual in its own coordinates, half its width and half its height,
    /// and translates it into the window's coordinates. Value is read without a check, so the
    /// visual has to be in that window's visual tree.
    /// </summary>
    public static Point Center(Visual visual, Window window) => visual.TranslatePoint(new Point(visual.Bounds.Width / 2, visual.Bounds.Height / 2), window)!.Value;
}
