/*
 * Checks the toolbars of the example's ribbon view: the quick access toolbar's customize menu,
 * adding and removing copies through a ribbon control's context menu, the
 * QuickAccessToolBarItemAdding hook, overflow of the quick access and standalone toolbars, the
 * toolbar beside the tabs, and the simplified layout. Tests find template parts by walking visual
 * descendants, open menus with simulated clicks, and resize the window followed by driver.Settle
 * before checking where an item is hosted. Placement is asserted through the type of an item's
 * visual parent and through window coordinates from TranslatePoint.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Xunit;

namespace Tests.Bars;

/// <summary>The toolbar jobs of the example: the quick access toolbar and its menus, the standalone and tab-row toolbars, and the simplified layout.</summary>
public class ToolBarTests
{
    /// <summary>
    /// Takes the first descendant of type T that is effectively visible, so parts of that type
    /// under hidden ancestors are skipped. It throws if there is none.
    /// </summary>
    private static T Part<T>(Visual owner) where T : Visual => owner.GetVisualDescendants().OfType<T>().First(c => c.IsEffectivelyVisible);

    /// <summary>
    /// Single throws when the label is missing or appears twice, so a renamed or duplicated menu
    /// item fails the test here.
    /// </summary>
    private static BarMenuItem MenuItem(ItemsControl menu, string label) => menu.Items.OfType<BarMenuItem>().Single(i => i.Label == label);

    /// <summary>
    /// Needs exactly one open ContextMenu in the window. A menu left open by an earlier step would
    /// make Single throw, which is why the tests close one before opening the next.
    /// </summary>
    private static BarMenuItem ContextMenuItem(RibbonViewDriver driver, string label)
        => MenuItem(driver.Window.GetVisualDescendants().OfType<ContextMenu>().Single(m => m.IsOpen), label);

    /// <summary>
    /// Translating the default point (0, 0) gives the visual's top edge in window coordinates. The
    /// null-forgiving operator assumes the visual shares the window's tree.
    /// </summary>
    private static double Top(RibbonViewDriver driver, Visual visual) => visual.TranslatePoint(default, driver.Window)!.Value.Y;

    [AvaloniaFact]
    public void CustomizeMenuHidesAndShowsItemsAndMovesTheToolBar()
    {
        var driver = new RibbonViewDriver();
        var qat = driver.Named<Ribbon>("MainRibbon").QuickAccessToolBar!;
        var redo = driver.Named<BarButton>("QatRedoButton");
        var customize = Part<RibbonQuickAccessToolBarCustomizeButton>(qat);

        // Clicking the customize button opens its menu, whose check marks mirror which toolbar
        // items are shown.
        driver.Click(customize);
        Assert.True(customize.IsOpen);
        Assert.True(MenuItem(customize, "Undo").IsChecked);
        // Redo starts checked. Clicking it hides QatRedoButton.
        driver.Click(MenuItem(customize, "Redo"));
        Assert.False(redo.IsVisible);

        // The menu is reopened before each choice. The last assert of this test shows that a
        // choice closes it.
        driver.Click(customize);
        Assert.False(MenuItem(customize, "Redo").IsChecked);
        driver.Click(MenuItem(customize, "Redo"));
        // IsEffectivelyVisible also requires every ancestor to be visible, so this confirms the
        // button is really back on screen.
        Assert.True(redo.IsEffectivelyVisible);

        driver.Click(customize);
        driver.Click(MenuItem(customize, "Show Below the Ribbon"));
        Assert.Equal(RibbonQuickAccessToolBarLocation.Below, driver.Named<Ribbon>("MainRibbon").QuickAccessToolBarLocation);
        // Moving the toolbar below the ribbon puts Redo lower in the window than Paste, so Redo's
        // top is the larger value.
        Assert.True(Top(driver, redo) > Top(driver, driver.Named<BarButton>("PasteButton")));
        Assert.False(customize.IsOpen);
    }

    [AvaloniaFact]
    public void RightClickOnARibbonButtonAddsACopyToTheQuickAccessToolBarThatRunsItsCommand()
    {
        var driver = new RibbonViewDriver();
        var qat = driver.Named<Ribbon>("MainRibbon").QuickAccessToolBar!;
        var paste = driver.Named<BarButton>("PasteButton");

        driver.Click(paste, button: MouseButton.Right);
        driver.Click(ContextMenuItem(driver, "Add to Quick Access Toolbar"));
        Assert.Equal("Ribbon: Paste added to the Quick Access Toolbar.", driver.Status);
        // The copy is appended as the last item, so [^1] finds it.
        var copy = Assert.IsType<BarButton>(qat.Items[^1]);
        Assert.True(copy.IsEffectivelyVisible);
        driver.Click(copy);
        // The count in the status shows that the copy's click reached Paste's command.
        Assert.Equal("Ribbon: Pasted (1).", driver.Status);

        // Once there, the ribbon button offers no second copy; the copy offers its removal
        driver.Click(paste, button: MouseButton.Right);
        // The add item stays in the menu but is disabled while a copy exists.
        Assert.False(ContextMenuItem(driver, "Add to Quick Access Toolbar").IsEnabled);
        // Escape closes this context menu, so the next lookup finds only the copy's menu open.
        driver.Key(Key.Escape);
        driver.Click(copy, button: MouseButton.Right);
        driver.Click(ContextMenuItem(driver, "Remove from Quick Access Toolbar"));
        Assert.DoesNotContain(copy, qat.Items);
    }

    [AvaloniaFact]
    public void AToggleCopyStaysCheckedWithItsSourceAndAnAddingHandlerMayReplaceTheCopyOrCancel()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");
        var qat = ribbon.QuickAccessToolBar!;
        var bold = driver.Named<BarToggleButton>("BoldButton");
        driver.Click(bold, button: MouseButton.Right);
        driver.Click(ContextMenuItem(driver, "Add to Quick Access Toolbar"));
        // Clicking the toggle copy checks the source Bold button too, because the copy stays in
        // step with its source.
        driver.Click(Assert.IsType<BarToggleButton>(qat.Items[^1]));
        Assert.True(bold.IsChecked);
        Assert.Equal("Ribbon: Bold is on.", driver.Status);

        var cut = driver.Named<BarButton>("CutButton");
        var replacement = new BarButton();
        // The handler swaps in a replacement item for Cut and cancels every other add, Paste's
        // included.
        ribbon.QuickAccessToolBarItemAdding += (_, e) =>
        {
            if (e.Source == cut)
                e.Item = replacement;
            else
                e.Cancel = true;
        };
        driver.Click(cut, button: MouseButton.Right);
        driver.Click(ContextMenuItem(driver, "Add to Quick Access Toolbar"));
        Assert.Same(replacement, qat.Items[^1]);
        driver.Click(driver.Named<BarButton>("PasteButton"), button: MouseButton.Right);
        driver.Click(ContextMenuItem(driver, "Add to Quick Access Toolbar"));
        // Paste was cancelled, so the last item is still the replacement. The count confirms that
        // no Paste copy was added.
        Assert.Same(replacement, qat.Items[^1]);
        Assert.Equal(4, qat.ItemCount);
    }

    [AvaloniaFact]
    public void QuickAccessToolBarItemsThatDoNotFitGoToItsOverflowButton()
    {
        // The window is made narrow enough that the quick access toolbar cannot fit its items.
        var driver = new RibbonViewDriver(width: 62);
        var qat = driver.Named<Ribbon>("MainRibbon").QuickAccessToolBar!;
        var redo = driver.Named<BarButton>("QatRedoButton");
        Assert.True(qat.IsOverflowed);
        // An item that does not fit is parented by the overflow panel rather than by the main
        // toolbar panel.
        Assert.IsType<RibbonQuickAccessToolBarOverflowPanel>(redo.GetVisualParent());

        var overflowButton = Part<RibbonQuickAccessToolBarOverflowButton>(qat);
        // The overflow button gets its own key tip text.
        Assert.Equal("00", overflowButton.KeyTipText);
        driver.Click(overflowButton);
        // Opening the overflow puts Redo into a live visual tree, where it is effectively visible.
        Assert.NotNull(redo.GetVisualRoot());
        Assert.True(redo.IsEffectivelyVisible);

        driver.Window.Width = 1200;
        // Settle lays the wider window out before the asserts. With room again, Redo moves back to
        // the main panel.
        driver.Settle();
        Assert.False(qat.IsOverflowed);
        Assert.IsType<RibbonQuickAccessToolBarPanel>(redo.GetVisualParent());
    }

    [AvaloniaFact]
    public void NarrowStandaloneToolBarMovesItemsIntoItsOverflowPopupAndBack()
    {
        var driver = new RibbonViewDriver();
        var toolBar = driver.Named<StandaloneToolBar>("DrawingToolBar");
        var zoom = driver.Named<BarButton>("ToolBarZoomButton");
        Assert.False(toolBar.IsOverflowed);
        Assert.True(zoom.IsEffectivelyVisible);
        // At the default width every separator sits in the main panel.
        Assert.All(toolBar.GetLogicalChildren().OfType<BarSeparator>(), s => Assert.IsType<StandaloneToolBarPanel>(s.GetVisualParent()));

        driver.Window.Width = 450;
        driver.Settle();
        Assert.True(toolBar.IsOverflowed);
        // After narrowing, the items split: Select stays in the main panel while Zoom moves to the
        // overflow panel.
        Assert.IsType<StandaloneToolBarPanel>(driver.Named<BarButton>("ToolBarSelectButton").GetVisualParent());
        Assert.IsType<StandaloneToolBarOverflowPanel>(zoom.GetVisualParent());
        var overflowButton = Part<StandaloneToolBarOverflowButton>(toolBar);
        driver.Click(overflowButton);
        Assert.True(zoom.IsEffectivelyVisible);
        driver.Click(zoom);
        Assert.Equal("Ribbon: Toolbar Zoom clicked.", driver.Status);
        // Invoking an item inside the overflow popup also closes the flyout.
        Assert.False(overflowButton.Flyout!.IsOpen);

        driver.Window.Width = 1200;
        driver.Settle();
        Assert.False(toolBar.IsOverflowed);
        Assert.IsType<StandaloneToolBarPanel>(zoom.GetVisualParent());
        Assert.True(zoom.IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public void TabRowToolBarShowsItsItemsBesideTheTabs()
    {
        var driver = new RibbonViewDriver();
        var share = driver.Named<BarButton>("ShareButton");
        var home = driver.Named<Ribbon>("MainRibbon").GetVisualDescendants().OfType<RibbonTabHeader>().First();
        Assert.True(share.IsEffectivelyVisible);
        // Share's vertical centre lies within the first tab header's vertical span, so it sits on
        // the tab row.
        Assert.InRange(Top(driver, share) + share.Bounds.Height / 2, Top(driver, home), Top(driver, home) + home.Bounds.Height);
        // Its left edge lies past 900 units across the window, far to the right of the tabs.
        Assert.True(share.TranslatePoint(default, driver.Window)!.Value.X > 900);

        driver.Click(share);
        Assert.Equal("Ribbon: Share clicked.", driver.Status);
    }

    [AvaloniaFact]
    public void SimplifiedLayoutShowsOneRowOfControlsWhoseGroupsOverflowIntoTheTabsOverflowButton()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");
        // The classic height is captured before switching, to compare the two layouts.
        var classicHeight = ribbon.DesiredSize.Height;
        var options = Part<RibbonOptionsButton>(ribbon);

        driver.Click(options);
        driver.Click(MenuItem(options, "Simplified Ribbon"));
        Assert.Equal(RibbonLayoutMode.Simplified, ribbon.LayoutMode);
        // The simplified ribbon must be more than 30 units shorter than the classic one.
        Assert.True(ribbon.DesiredSize.Height < classicHeight - 30);
        var paste = driver.Named<BarButton>("PasteButton");
        var cut = driver.Named<BarButton>("CutButton");
        // Cut lies to the right of Paste, so the Clipboard controls form one row instead of a
        // stack.
        Assert.True(cut.TranslatePoint(default, paste)!.Value.X > 0);
        Assert.True(driver.Named<RibbonGroup>("ClipboardGroup").DesiredSize.Height < 40);

        // Groups that do not fit go, right-most first, to the menu of the tab's overflow button
        driver.Window.Width = 250;
        driver.Settle();
        var overflow = Part<RibbonTabItemOverflowButton>(driver.Named<RibbonTabItem>("HomeTab"));
        // The Font group is hidden while Clipboard's Paste stays shown.
        Assert.False(driver.Named<RibbonGroup>("FontGroup").IsVisible);
        Assert.True(paste.IsEffectivelyVisible);
        driver.Click(overflow);
        // The overflow menu heads each moved group with a BarMenuHeading carrying the group's
        // label.
        Assert.Contains(overflow.Items.OfType<BarMenuHeading>(), h => BarControlService.GetLabel(h) == "Font");
        var bold = MenuItem(overflow, "Bold");
        // The menu's Bold entry acts on the real Bold button, checking it and setting the status.
        driver.Click(bold);
        Assert.True(driver.Named<BarToggleButton>("BoldButton").IsChecked);
        Assert.Equal("Ribbon: Bold is on.", driver.Status);

        driver.Window.Width = 1200;
        driver.Settle();
        Assert.True(driver.Named<RibbonGroup>("FontGroup").IsEffectivelyVisible);
        // Once every group fits again, the tab's overflow button is hidden.
        Assert.False(overflow.IsVisible);
    }
}
