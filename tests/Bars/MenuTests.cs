/*
 * Checks the example's bar menus through the driver. It covers popup buttons opened by mouse or
 * Alt+Down, cancelling an opening, split buttons, the main menu by mouse and by key tips, and a
 * context menu. Each test starts from a fresh view, confirms an item ran through the status text,
 * and then confirms its menu closed.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using Xunit;

namespace Tests.Bars;

/// <summary>The menu jobs of the example: popup and split buttons, the main menu and a context menu.</summary>
public class MenuTests
{
    [AvaloniaFact]
    public void PopupButtonOpensItsMenuWhoseItemRunsItsCommandAndClosesIt()
    {
        var driver = new RibbonViewDriver();
        driver.Select("InsertTab");
        var shapes = driver.Named<BarPopupButton>("ShapesButton");

        driver.Click(shapes);
        Assert.True(shapes.IsOpen);
        var rectangle = driver.Named<BarMenuItem>("RectangleMenuItem");
        Assert.True(rectangle.IsEffectivelyVisible);

        // Invoking an item runs its command and closes the popup that holds it.
        driver.Click(rectangle);
        Assert.Equal("Ribbon: Rectangle clicked.", driver.Status);
        Assert.False(shapes.IsOpen);
    }

    [AvaloniaFact]
    public void PopupButtonOpensWithAltDownOnItsFirstItemAndFocusReturnsWhenAnItemIsInvoked()
    {
        var driver = new RibbonViewDriver();
        driver.Select("InsertTab");
        var shapes = driver.Named<BarPopupButton>("ShapesButton");
        shapes.Focus();

        // Alt+Down opens the popup with focus on its first item. Enter then invokes that item, and
        // focus returns to the popup button.
        driver.Key(Key.Down, RawInputModifiers.Alt);
        Assert.True(shapes.IsOpen);
        Assert.Same(driver.Named<BarMenuItem>("RectangleMenuItem"), driver.Focused);

        driver.Key(Key.Enter);
        Assert.Equal("Ribbon: Rectangle clicked.", driver.Status);
        Assert.False(shapes.IsOpen);
        Assert.Same(shapes, driver.Focused);
    }

    [AvaloniaFact]
    public void OpeningIsCancelledByAnOpeningHandlerOrByTheRootBarControl()
    {
        var driver = new RibbonViewDriver();
        driver.Select("InsertTab");
        var shapes = driver.Named<BarPopupButton>("ShapesButton");
        var openedCount = 0;
        shapes.Opened += (_, _) => openedCount++;

        // A local Opening handler cancels through CancelRoutedEventArgs, and a direct call to Open
        // must still honour it.
        void Cancel(object? sender, CancelRoutedEventArgs e) => e.Cancel = true;
        shapes.Opening += Cancel;
        shapes.Open();
        Assert.False(shapes.IsOpen);
        shapes.Opening -= Cancel;

        var ribbon = driver.Named<Ribbon>("MainRibbon");
        // The ribbon's MenuOpening lets the root bar control veto a menu. Veto cancels only when
        // the source is the Shapes button, so other menus are unaffected.
        void Veto(object? sender, BarMenuEventArgs e) => e.Cancel = e.Source == shapes;
        ribbon.MenuOpening += Veto;
        driver.Click(shapes);
        Assert.False(shapes.IsOpen);
        ribbon.MenuOpening -= Veto;

        // With both handlers removed the click opens the menu. openedCount is then 1, so neither
        // cancelled attempt raised Opened.
        driver.Click(shapes);
        Assert.True(shapes.IsOpen);
        Assert.Equal(1, openedCount);
    }

    [AvaloniaFact]
    public void SplitButtonRunsItsCommandOnItsButtonPartAndOpensItsMenuOnItsArrow()
    {
        var driver = new RibbonViewDriver();
        driver.Select("FormatTab");
        var highlight = driver.Named<BarSplitButton>("HighlightButton");

        // y = 0.15 hits the button part, which runs the command without opening. y = 0.9 hits the
        // arrow, which opens the menu and leaves the status unchanged.
        driver.Click(highlight, y: 0.15);
        Assert.Equal("Ribbon: Highlight clicked.", driver.Status);
        Assert.False(highlight.IsOpen);

        driver.Click(highlight, y: 0.9);
        Assert.True(highlight.IsOpen);
        Assert.Equal("Ribbon: Highlight clicked.", driver.Status);

        driver.Click(driver.Named<BarMenuItem>("YellowMenuItem"));
        Assert.Equal("Ribbon: Yellow highlight clicked.", driver.Status);
        Assert.False(highlight.IsOpen);
    }

    [AvaloniaFact]
    public void MainMenuOpensSubmenusByMouseAndKeyboardAndTogglesCheckableItems()
    {
        var driver = new RibbonViewDriver();
        var file = driver.Named<BarMenuItem>("FileMenu");
        var recent = driver.Named<BarMenuItem>("RecentMenu");

        // Clicks open File and then its Recent submenu. Invoking the last Recent item closes the
        // whole chain of menus.
        driver.Click(file);
        Assert.True(file.IsSubMenuOpen);
        driver.Click(recent);
        Assert.True(recent.IsSubMenuOpen);
        driver.Click(recent.Items.OfType<BarMenuItem>().Last());
        Assert.Equal("Ribbon: Notes.txt clicked.", driver.Status);
        Assert.False(file.IsSubMenuOpen);

        // Keyboard: Alt shows the key tips, F opens the File menu on its first item, Right opens the submenu on its first item, also under the
        // pointer that rests where Notes.txt was clicked
        driver.Named<BarButton>("PasteButton").Focus();
        // Alt pressed and released on its own turns key tips on. Typing "f" then opens the File
        // menu with its first item focused.
        driver.Key(Key.LeftAlt, RawInputModifiers.Alt);
        driver.Type("f");
        Assert.True(file.IsSubMenuOpen);
        // Two Down presses from the first item land on Recent.
        driver.Key(Key.Down);
        driver.Key(Key.Down);
        Assert.Same(recent, driver.Focused);
        driver.Key(Key.Right);
        Assert.True(recent.IsSubMenuOpen);
        Assert.Same(driver.Named<BarMenuItem>("RecentReport"), driver.Focused);
        // Enter invokes the focused submenu item and closes the whole menu chain, including File.
        driver.Key(Key.Enter);
        Assert.False(file.IsSubMenuOpen);

        // A checkable item of the View menu, which has headings and separators
        var view = driver.Named<BarMenuItem>("ViewMenu");
        // Clicking the checkable Ruler item sets IsChecked and the :checked pseudo-class and
        // reports the new state.
        driver.Click(view);
        Assert.Contains(view.Items, i => i is BarMenuHeading);
        Assert.Contains(view.Items, i => i is BarMenuSeparator);
        var ruler = driver.Named<BarMenuItem>("RulerMenuItem");
        driver.Click(ruler);
        Assert.True(ruler.IsChecked);
        Assert.Contains(":checked", ruler.Classes);
        Assert.Equal("Ribbon: Ruler is on.", driver.Status);

        // Its key tip (Alt, V, R) toggles it too
        driver.Key(Key.LeftAlt, RawInputModifiers.Alt);
        // Type sends each character as a separate text input, so "v" opens View before "r" is
        // read.
        driver.Type("vr");
        Assert.False(ruler.IsChecked);
        Assert.Equal("Ribbon: Ruler is off.", driver.Status);
    }

    [AvaloniaFact]
    public void ContextMenuOfAControlOpensOnRightClickAndRunsItsItem()
    {
        var driver = new RibbonViewDriver();
        var sample = driver.Named<TextBlock>("SampleText");

        // A right click opens the sample's context menu, and invoking its item resets the style
        // and closes it.
        driver.Click(sample, button: MouseButton.Right);
        Assert.True(sample.ContextMenu!.IsOpen);

        driver.Click(driver.Named<BarMenuItem>("ResetStyleMenuItem"));
        Assert.Equal("Ribbon: Style: none.", driver.Status);
        Assert.False(sample.ContextMenu.IsOpen);
    }
}
