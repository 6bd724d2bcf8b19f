using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ExampleApp.Views;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using Xunit;

namespace Tests.Bars;

/// <summary>The key tip and screen tip jobs, run in the example's own ribbon view.</summary>
public class TipTests
{
    private static (Window Window, RibbonView View) Show()
    {
        var view = new RibbonView();
        var window = new Window { Content = view, Width = 1200, Height = 400 };
        window.Show();
        Settle(window);
        return (window, view);
    }

    private static void Settle(Window window)
    {
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
    }

    private static T Named<T>(RibbonView view, string name) where T : Control => view.FindControl<T>(name)!;

    private static string Status(RibbonView view) => Named<TextBlock>(view, "StatusText").Text!;

    /// <summary>The texts of the key tips shown, in order.</summary>
    private static string[] KeyTips(Window window)
        => window.GetVisualDescendants().OfType<KeyTip>().Select(k => k.Text).OrderBy(t => t).ToArray();

    private static void Press(Window window, Key key, PhysicalKey physicalKey, RawInputModifiers modifiers = RawInputModifiers.None)
    {
        window.KeyPress(key, modifiers, physicalKey, null);
        window.KeyRelease(key, RawInputModifiers.None, physicalKey, null);
        Settle(window);
    }

    private static void Type(Window window, string text)
    {
        foreach (var c in text)
        {
            window.KeyTextInput(c.ToString());
            Settle(window);
        }
    }

    [AvaloniaFact]
    public void AltShowsTabAndToolbarKeyTipsATabKeyTipShowsItsControlsKeyTipsAndAControlKeyTipInvokesIt()
    {
        var (window, view) = Show();
        var ribbon = Named<Ribbon>(view, "MainRibbon");

        Press(window, Key.LeftAlt, PhysicalKey.AltLeft, RawInputModifiers.Alt);
        Assert.Equal(new[] { "00", "1", "2", "B", "C", "F", "H", "N", "O", "S", "V", "W", "ZR" }, KeyTips(window));

        // Key tips generated from the labels of the Insert tab's buttons
        Type(window, "n");
        Assert.Same(Named<RibbonTabItem>(view, "InsertTab"), ribbon.SelectedItem);
        Assert.Equal(new[] { "C", "L", "P", "S", "T" }, KeyTips(window));
        Type(window, "p");
        Assert.Equal("Ribbon: Insert Pictures clicked.", Status(view));
        Assert.Empty(KeyTips(window));

        // Key tips that the Home tab's controls share are numbered: the group's launcher, Copy and Center
        Press(window, Key.LeftAlt, PhysicalKey.AltLeft, RawInputModifiers.Alt);
        Type(window, "hc");
        Assert.Equal(new[] { "C1", "C2", "C3" }, KeyTips(window));
        Type(window, "2");
        Assert.Equal("Ribbon: Copied.", Status(view));
        Assert.Empty(KeyTips(window));
        window.Close();
    }

    [AvaloniaFact]
    public void F10ShowsKeyTipsAndEscStepsBackALevelThenLeaves()
    {
        var (window, view) = Show();
        var ribbon = Named<Ribbon>(view, "MainRibbon");

        Press(window, Key.F10, PhysicalKey.F10);
        Type(window, "w");
        Assert.Same(Named<RibbonTabItem>(view, "ViewTab"), ribbon.SelectedItem);
        Assert.DoesNotContain("H", KeyTips(window));

        Press(window, Key.Escape, PhysicalKey.Escape);
        Assert.Equal(new[] { "00", "1", "2", "B", "C", "F", "H", "N", "O", "S", "V", "W", "ZR" }, KeyTips(window));
        Press(window, Key.Escape, PhysicalKey.Escape);
        Assert.Empty(KeyTips(window));
        Assert.Same(Named<RibbonTabItem>(view, "ViewTab"), ribbon.SelectedItem);
        window.Close();
    }

    [AvaloniaFact]
    public async Task HoveringAButtonShowsAScreenTipWithItsLabelDescriptionAndFooterAfterTheDelay()
    {
        var (window, view) = Show();
        var paste = Named<BarButton>(view, "PasteButton");

        window.MouseMove(paste.TranslatePoint(new Point(10, 10), window)!.Value);
        await Task.Delay(500);
        Assert.False(ToolTip.GetIsOpen(paste));
        await Task.Delay(700);
        Assert.True(ToolTip.GetIsOpen(paste));

        var tip = Assert.IsType<ScreenTip>(ToolTip.GetTip(paste));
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
        var (_, view) = Show();

        var cut = Assert.IsType<ScreenTip>(ToolTip.GetTip(Named<BarButton>(view, "CutButton")));
        Assert.Equal("Cut", cut.Header);
        Assert.Equal("Remove the selection and put it on the Clipboard.", cut.Content);

        // Bold shows its icon only, so its label becomes its tip
        var bold = Assert.IsType<ScreenTip>(ToolTip.GetTip(Named<BarToggleButton>(view, "BoldButton")));
        Assert.Equal("Bold", bold.Header);
        Assert.Null(bold.Content);

        Assert.Null(ToolTip.GetTip(Named<BarButton>(view, "UndoButton")));
    }
}
