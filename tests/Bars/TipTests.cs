/*
 * Drives the example's ribbon view through a RibbonViewDriver and checks key tips and screen tips
 * by what ends up in the visual tree and in the driver's status text. Key tip tests press Alt or
 * F10, type letters, and after each step compare the sorted texts of every KeyTip in the window.
 * Screen tip tests either hover a button and wait out the delay, or read ToolTip.GetTip directly.
 * Each test builds its own driver, so no state carries from one test to the next.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using Xunit;

namespace Tests.Bars;

/// <summary>The key tip and screen tip jobs, run in the example's own ribbon view.</summary>
public class TipTests
{
    /// <summary>The texts of the key tips shown, in order.</summary>
    private static string[] KeyTips(RibbonViewDriver driver)
        => driver.Window.GetVisualDescendants().OfType<KeyTip>().Select(k => k.Text).OrderBy(t => t).ToArray();

    [AvaloniaFact]
    public void AltShowsTabAndToolbarKeyTipsATabKeyTipShowsItsControlsKeyTipsAndAControlKeyTipInvokesIt()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");

        driver.Key(Key.LeftAlt, RawInputModifiers.Alt);
        // KeyTips sorts the texts with the default string comparer, so the expected array is in
        // sorted order (digits before letters), not in the order the tips appear on screen.
        Assert.Equal(new[] { "00", "1", "2", "B", "C", "F", "H", "N", "O", "S", "V", "W", "ZR" }, KeyTips(driver));

        // Key tips generated from the labels of the Insert tab's buttons
        driver.Type("n");
        // Typing a tab's key tip selects that tab and swaps the top-level tips for that tab's
        // control tips, which is why the next assert sees only the Insert set.
        Assert.Same(driver.Named<RibbonTabItem>("InsertTab"), ribbon.SelectedItem);
        Assert.Equal(new[] { "C", "L", "P", "S", "T" }, KeyTips(driver));
        driver.Type("p");
        Assert.Equal("Ribbon: Insert Pictures clicked.", driver.Status);
        // Invoking a control's tip ends key tip mode, so no KeyTip is left anywhere in the window.
        Assert.Empty(KeyTips(driver));

        // Key tips that the Home tab's controls share are numbered: the group's launcher, Copy and Center
        driver.Key(Key.LeftAlt, RawInputModifiers.Alt);
        // "c" is a prefix shared by three tips, so it narrows the shown set to those tips and
        // invokes none of them.
        driver.Type("hc");
        Assert.Equal(new[] { "C1", "C2", "C3" }, KeyTips(driver));
        // Typing "2" completes "C2", which the status shows is Copy. Completing a tip also ends
        // the mode.
        driver.Type("2");
        Assert.Equal("Ribbon: Copied.", driver.Status);
        Assert.Empty(KeyTips(driver));
        driver.Window.Close();
    }

    [AvaloniaFact]
    public void F10ShowsKeyTipsAndEscStepsBackALevelThenLeaves()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");

        // F10 enters the same top-level mode as Alt, shown by "w" selecting the View tab.
        driver.Key(Key.F10);
        driver.Type("w");
        Assert.Same(driver.Named<RibbonTabItem>("ViewTab"), ribbon.SelectedItem);
        // "H" is a top-level tab tip, so its absence shows the view is now at the View tab's
        // level.
        Assert.DoesNotContain("H", KeyTips(driver));

        // The first Escape returns to the top level with the full set from the Alt test. The
        // second leaves key tip mode but keeps the View tab selected.
        driver.Key(Key.Escape);
        Assert.Equal(new[] { "00", "1", "2", "B", "C", "F", "H", "N", "O", "S", "V", "W", "ZR" }, KeyTips(driver));
        driver.Key(Key.Escape);
        Assert.Empty(KeyTips(driver));
        Assert.Same(driver.Named<RibbonTabItem>("ViewTab"), ribbon.SelectedItem);
        driver.Window.Close();
    }

    [AvaloniaFact]
    public async Task HoveringAButtonShowsAScreenTipWithItsLabelDescriptionAndFooterAfterTheDelay()
    {
        var driver = new RibbonViewDriver();
        var window = driver.Window;
        var paste = driver.Named<BarButton>("PasteButton");

        // The point (10, 10) inside Paste is turned into window coordinates, so the move lands
        // over the button.
        window.MouseMove(paste.TranslatePoint(new Point(10, 10), window)!.Value);
        await Task.Delay(500);
        // The tip is still closed at 500 ms and open by 1200 ms, so the open delay lies between
        // the two. The test therefore takes over a second of real time.
        Assert.False(ToolTip.GetIsOpen(paste));
        await Task.Delay(700);
        Assert.True(ToolTip.GetIsOpen(paste));

        var tip = Assert.IsType<ScreenTip>(ToolTip.GetTip(paste));
        // A visual root shows that the tip is actually shown, and not merely assigned.
        Assert.NotNull(tip.GetVisualRoot());
        Assert.Same(tip, ScreenTipService.Current.CurrentScreenTip);
        Assert.Equal("Paste", tip.Header);
        Assert.Equal("Add content from the Clipboard to your document.", tip.Content);
        Assert.Equal("Press F1 for more help.", tip.Footer);
        window.Close();
    }

    [AvaloniaFact]
    public void APlainStringTipGetsTheLabelAsImplicitHeaderAndAShownLabelAloneGivesNoTip()
    {
        var driver = new RibbonViewDriver();

        // Cut's plain string tip comes back wrapped in a ScreenTip, with the label as Header and
        // the string as Content.
        var cut = Assert.IsType<ScreenTip>(ToolTip.GetTip(driver.Named<BarButton>("CutButton")));
        Assert.Equal("Cut", cut.Header);
        Assert.Equal("Remove the selection and put it on the Clipboard.", cut.Content);

        // Bold shows its icon only, so its label becomes its tip
        var bold = Assert.IsType<ScreenTip>(ToolTip.GetTip(driver.Named<BarToggleButton>("BoldButton")));
        Assert.Equal("Bold", bold.Header);
        Assert.Null(bold.Content);

        // Undo shows its label and has no tip of its own, so no ScreenTip is made for it.
        Assert.Null(ToolTip.GetTip(driver.Named<BarButton>("UndoButton")));
    }
}
