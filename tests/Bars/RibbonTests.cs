/*
 * Checks ribbon behaviour in the example's view: tab switching by pointer and by arrow keys,
 * buttons and toggles driven by commands, and the adaptive layout that shrinks groups as the
 * window narrows. Header finds the tab header whose DataContext is the given tab item. The last
 * test sweeps the window width in 10-pixel steps each way and records the states of the group
 * sizes. It requires widening to pass through the narrowing states in reverse.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Xunit;

namespace Tests.Bars;

/// <summary>The ribbon jobs, run in the example's own ribbon view.</summary>
public class RibbonTests
{
    /// <summary>
    /// Single throws unless exactly one header in the ribbon's visual tree is bound to the tab.
    /// </summary>
    private static RibbonTabHeader Header(RibbonViewDriver driver, RibbonTabItem tab)
        => driver.Named<Ribbon>("MainRibbon").GetVisualDescendants().OfType<RibbonTabHeader>().Single(h => h.DataContext == tab);

    [AvaloniaFact]
    public void TabsSwitchByClickAndByArrowKeys()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");
        var home = driver.Named<RibbonTabItem>("HomeTab");
        var insert = driver.Named<RibbonTabItem>("InsertTab");
        Assert.Same(home, ribbon.SelectedItem);
        Assert.True(driver.Named<BarButton>("PasteButton").IsEffectivelyVisible);

        // Clicking a header selects its tab, and the Home groups leave the view, so Paste is no
        // longer effectively visible.
        driver.Click(Header(driver, insert), 0.1);
        Assert.Same(insert, ribbon.SelectedItem);
        Assert.False(driver.Named<BarButton>("PasteButton").IsEffectivelyVisible);

        // Arrow keys act on a focused header: Right from Insert selects View, and two Lefts return
        // to Home.
        Header(driver, insert).Focus();
        driver.Key(Key.Right);
        Assert.Same(driver.Named<RibbonTabItem>("ViewTab"), ribbon.SelectedItem);
        driver.Key(Key.Left);
        driver.Key(Key.Left);
        Assert.Same(home, ribbon.SelectedItem);
    }

    [AvaloniaFact]
    public void ButtonRunsItsCommandAndADisabledCommandDisablesItsButton()
    {
        var driver = new RibbonViewDriver();
        var undo = driver.Named<BarButton>("UndoButton");
        // Undo starts disabled because its command cannot run before anything is pasted. Each
        // paste adds one to the count, which Undo takes back one at a time.
        Assert.False(undo.IsEffectivelyEnabled);

        driver.Click(driver.Named<BarButton>("PasteButton"));
        Assert.Equal("Ribbon: Pasted (1).", driver.Status);
        Assert.True(undo.IsEffectivelyEnabled);

        driver.Click(undo);
        Assert.Equal("Ribbon: Undone (0 left).", driver.Status);
        Assert.False(undo.IsEffectivelyEnabled);
    }

    [AvaloniaFact]
    public void ToggleButtonFlipsIsCheckedAndRunsItsCommand()
    {
        var driver = new RibbonViewDriver();
        var bold = driver.Named<BarToggleButton>("BoldButton");

        // Each click flips IsChecked, sets or clears :checked and reports the new state.
        driver.Click(bold);
        Assert.True(bold.IsChecked);
        Assert.Contains(":checked", bold.Classes);
        Assert.Equal("Ribbon: Bold is on.", driver.Status);

        driver.Click(bold);
        Assert.False(bold.IsChecked);
        Assert.Equal("Ribbon: Bold is off.", driver.Status);
    }

    [AvaloniaFact]
    public void NarrowWindowCollapsesGroupsIntoButtonsThatOpenThemAndWideWindowRestoresThem()
    {
        var driver = new RibbonViewDriver();
        var window = driver.Window;
        var clipboard = driver.Named<RibbonGroup>("ClipboardGroup");
        var paste = driver.Named<BarButton>("PasteButton");
        Assert.Equal(VariantSize.Large, clipboard.VariantSize);
        Assert.Equal(VariantSize.Large, paste.VariantSize);

        // At a width of 300 the clipboard group collapses into a single button. Paste leaves the
        // visual tree, so its GetVisualRoot is null.
        window.Width = 300;
        driver.Settle();
        Assert.Equal(VariantSize.Collapsed, clipboard.VariantSize);
        var collapsedButton = clipboard.GetVisualDescendants().OfType<RibbonGroupCollapsedButton>().Single();
        Assert.True(collapsedButton.IsEffectivelyVisible);
        Assert.Null(paste.GetVisualRoot());

        // The button opens the group, at its large size, in a popup; a click there runs the command and closes it
        driver.Click(collapsedButton);
        Assert.True(clipboard.IsPopupOpen);
        // Paste now sits in a flyout presenter and shows at Large size.
        Assert.NotNull(paste.FindAncestorOfType<FlyoutPresenter>());
        Assert.True(paste.IsEffectivelyVisible);
        Assert.Equal(VariantSize.Large, paste.VariantSize);
        // The launcher button inside the popup runs its command and closes the popup.
        driver.Click(driver.Named<RibbonGroupLauncherButton>("ClipboardLauncher"));
        Assert.Equal("Ribbon: Clipboard options opened.", driver.Status);
        Assert.False(clipboard.IsPopupOpen);

        // Widening to 1200 brings the group and Paste back into the window at Large size.
        window.Width = 1200;
        driver.Settle();
        Assert.Equal(VariantSize.Large, clipboard.VariantSize);
        Assert.Same(window, paste.GetVisualRoot());
        Assert.Equal(VariantSize.Large, paste.VariantSize);
    }

    [AvaloniaFact]
    public void GroupsStepDownOneSizeAtATimeLargestAndRightMostFirstAndStepBackInReverse()
    {
        // Starting at 1600 leaves every group Large, as the first recorded state shows.
        var driver = new RibbonViewDriver(1600);
        var groups = driver.Named<RibbonTabItem>("HomeTab").Items.OfType<RibbonGroup>().ToList();
        // State writes each group's size as the first letter of its name, for example "L,L,M,S,S"
        // for the five groups; Large gives L and Collapsed gives C.
        string State() => string.Join(",", groups.Select(g => g.VariantSize.ToString()[0]));

        var narrowing = new List<string> { State() };
        // Each width from 1600 down to 200 in steps of 10 is laid out. A state is added only when
        // it differs from the last one, so narrowing holds each distinct state once, in order.
        for (var width = 1600; width >= 200; width -= 10)
        {
            driver.Window.Width = width;
            driver.Settle();
            if (State() != narrowing[^1])
                narrowing.Add(State());
        }

        // The same sweep runs from 200 back up to 1600, recording distinct states into widening.
        var widening = new List<string> { State() };
        for (var width = 200; width <= 1600; width += 10)
        {
            driver.Window.Width = width;
            driver.Settle();
            if (State() != widening[^1])
                widening.Add(State());
        }

        // The right-most group steps down first; its large buttons are no narrower side by side, so it passes over medium;
        // the stacked buttons of the paragraph group step to medium; the groups end small or collapsed, whichever is narrower
        Assert.Equal(new[] { "L,L,L,L,L", "L,L,L,L,S", "L,L,L,S,S", "L,L,M,S,S", "L,M,M,S,S" }, narrowing.Take(5));
        // The narrowest state has no L or M and at least one C.
        Assert.DoesNotContain(narrowing[^1].Split(','), s => s is "L" or "M");
        Assert.Contains("C", narrowing[^1]);
        for (var i = 1; i < narrowing.Count; i++)
        {
            // Each step changes one group, to a smaller size
            var before = narrowing[i - 1].Split(',');
            var after = narrowing[i].Split(',');
            var changed = Enumerable.Range(0, before.Length).Where(j => before[j] != after[j]).ToList();
            Assert.Single(changed);
            // "LMSC" ranks the sizes from largest to smallest, so a higher index means a smaller
            // size; for example, L at 0 going to S at 2 passes.
            Assert.True("LMSC".IndexOf(before[changed[0]][0]) < "LMSC".IndexOf(after[changed[0]][0]));
        }

        // Reversing the narrowing list must give exactly the widening list, so the groups grow
        // back in the reverse order.
        narrowing.Reverse();
        Assert.Equal(narrowing, widening);
    }
}
