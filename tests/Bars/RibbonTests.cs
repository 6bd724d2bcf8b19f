using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ExampleApp.Views;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Xunit;

namespace Tests.Bars;

/// <summary>The ribbon jobs, run in the example's own ribbon view.</summary>
public class RibbonTests
{
    private static (Window Window, RibbonView View) Show(double width = 1200)
    {
        var view = new RibbonView();
        var window = new Window { Content = view, Width = width, Height = 400 };
        window.Show();
        Settle(window);
        return (window, view);
    }

    private static T Named<T>(RibbonView view, string name) where T : Control => view.FindControl<T>(name)!;

    private static void Settle(Window window)
    {
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
    }

    private static void Click(Window window, Visual visual, double x = 0.5)
    {
        var point = visual.TranslatePoint(new Point(visual.Bounds.Width * x, visual.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Settle(window);
    }

    private static string Status(RibbonView view) => Named<TextBlock>(view, "StatusText").Text!;

    private static RibbonTabHeader Header(RibbonView view, RibbonTabItem tab)
        => Named<Ribbon>(view, "MainRibbon").GetVisualDescendants().OfType<RibbonTabHeader>().Single(h => h.DataContext == tab);

    [AvaloniaFact]
    public void TabsSwitchByClickAndByArrowKeys()
    {
        var (window, view) = Show();
        var ribbon = Named<Ribbon>(view, "MainRibbon");
        var home = Named<RibbonTabItem>(view, "HomeTab");
        var insert = Named<RibbonTabItem>(view, "InsertTab");
        Assert.Same(home, ribbon.SelectedItem);
        Assert.True(Named<BarButton>(view, "PasteButton").IsEffectivelyVisible);

        Click(window, Header(view, insert), 0.1);
        Assert.Same(insert, ribbon.SelectedItem);
        Assert.False(Named<BarButton>(view, "PasteButton").IsEffectivelyVisible);

        Header(view, insert).Focus();
        window.KeyPressQwerty(PhysicalKey.ArrowRight, RawInputModifiers.None);
        Settle(window);
        Assert.Same(Named<RibbonTabItem>(view, "ViewTab"), ribbon.SelectedItem);
        window.KeyPressQwerty(PhysicalKey.ArrowLeft, RawInputModifiers.None);
        window.KeyPressQwerty(PhysicalKey.ArrowLeft, RawInputModifiers.None);
        Settle(window);
        Assert.Same(home, ribbon.SelectedItem);
    }

    [AvaloniaFact]
    public void ButtonRunsItsCommandAndADisabledCommandDisablesItsButton()
    {
        var (window, view) = Show();
        var undo = Named<BarButton>(view, "UndoButton");
        Assert.False(undo.IsEffectivelyEnabled);

        Click(window, Named<BarButton>(view, "PasteButton"));
        Assert.Equal("Ribbon: Pasted (1).", Status(view));
        Assert.True(undo.IsEffectivelyEnabled);

        Click(window, undo);
        Assert.Equal("Ribbon: Undone (0 left).", Status(view));
        Assert.False(undo.IsEffectivelyEnabled);
    }

    [AvaloniaFact]
    public void ToggleButtonFlipsIsCheckedAndRunsItsCommand()
    {
        var (window, view) = Show();
        var bold = Named<BarToggleButton>(view, "BoldButton");

        Click(window, bold);
        Assert.True(bold.IsChecked);
        Assert.Contains(":checked", bold.Classes);
        Assert.Equal("Ribbon: Bold is on.", Status(view));

        Click(window, bold);
        Assert.False(bold.IsChecked);
        Assert.Equal("Ribbon: Bold is off.", Status(view));
    }

    [AvaloniaFact]
    public void NarrowWindowCollapsesGroupsIntoButtonsThatOpenThemAndWideWindowRestoresThem()
    {
        var (window, view) = Show();
        var clipboard = Named<RibbonGroup>(view, "ClipboardGroup");
        var paste = Named<BarButton>(view, "PasteButton");
        Assert.Equal(VariantSize.Large, clipboard.VariantSize);
        Assert.Equal(VariantSize.Large, paste.VariantSize);

        window.Width = 300;
        Settle(window);
        Assert.Equal(VariantSize.Collapsed, clipboard.VariantSize);
        var collapsedButton = clipboard.GetVisualDescendants().OfType<RibbonGroupCollapsedButton>().Single();
        Assert.True(collapsedButton.IsEffectivelyVisible);
        Assert.Null(paste.GetVisualRoot());

        // The button opens the group, at its large size, in a popup; a click there runs the command and closes it
        Click(window, collapsedButton);
        Assert.True(clipboard.IsPopupOpen);
        Assert.NotNull(paste.FindAncestorOfType<FlyoutPresenter>());
        Assert.True(paste.IsEffectivelyVisible);
        Assert.Equal(VariantSize.Large, paste.VariantSize);
        Click(window, Named<RibbonGroupLauncherButton>(view, "ClipboardLauncher"));
        Assert.Equal("Ribbon: Clipboard options opened.", Status(view));
        Assert.False(clipboard.IsPopupOpen);

        window.Width = 1200;
        Settle(window);
        Assert.Equal(VariantSize.Large, clipboard.VariantSize);
        Assert.Same(window, paste.GetVisualRoot());
        Assert.Equal(VariantSize.Large, paste.VariantSize);
    }

    [AvaloniaFact]
    public void GroupsStepDownOneSizeAtATimeLargestAndRightMostFirstAndStepBackInReverse()
    {
        var (window, view) = Show(1600);
        var groups = Named<RibbonTabItem>(view, "HomeTab").Items.OfType<RibbonGroup>().ToList();
        string State() => string.Join(",", groups.Select(g => g.VariantSize.ToString()[0]));

        var narrowing = new List<string> { State() };
        for (var width = 1600; width >= 200; width -= 10)
        {
            window.Width = width;
            Settle(window);
            if (State() != narrowing[^1])
                narrowing.Add(State());
        }

        var widening = new List<string> { State() };
        for (var width = 200; width <= 1600; width += 10)
        {
            window.Width = width;
            Settle(window);
            if (State() != widening[^1])
                widening.Add(State());
        }

        // The right-most group steps down first; its large buttons are no narrower side by side, so it passes over medium;
        // the stacked buttons of the paragraph group step to medium; the groups end small or collapsed, whichever is narrower
        Assert.Equal(new[] { "L,L,L,L,L", "L,L,L,L,S", "L,L,L,S,S", "L,L,M,S,S", "L,M,M,S,S" }, narrowing.Take(5));
        Assert.DoesNotContain(narrowing[^1].Split(','), s => s is "L" or "M");
        Assert.Contains("C", narrowing[^1]);
        for (var i = 1; i < narrowing.Count; i++)
        {
            // Each step changes one group, to a smaller size
            var before = narrowing[i - 1].Split(',');
            var after = narrowing[i].Split(',');
            var changed = Enumerable.Range(0, before.Length).Where(j => before[j] != after[j]).ToList();
            Assert.Single(changed);
            Assert.True("LMSC".IndexOf(before[changed[0]][0]) < "LMSC".IndexOf(after[changed[0]][0]));
        }

        narrowing.Reverse();
        Assert.Equal(narrowing, widening);
    }
}
