/*
 * Drives the example's ribbon view through RibbonViewDriver to check the backstage, its
 * recent-document list and task tabs, the contextual tab group, the footer and the minimized
 * ribbon. Each test builds its own driver, so the window, the status text and the ribbon state
 * start fresh. The driver's Click, Key and Wait calls settle the dispatcher and layout before the
 * next assertion reads any state. Two clicks with no Wait between them form the double click that
 * minimizes or restores the ribbon. Clicks that must count as single clicks have Wait(600) between
 * them.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Xunit;

namespace Tests.Bars;

/// <summary>The jobs of the backstage, its recent documents and task tabs, the contextual tabs, the footer and the minimized ribbon, in the example.</summary>
public class BackstageTests
{
    /// <summary>
    /// Clicks the application button and returns the backstage found by name. The click's Settle
    /// has already run, so callers get a backstage that is open and laid out.
    /// </summary>
    private static RibbonBackstage OpenBackstage(RibbonViewDriver driver)
    {
        driver.Click(driver.Named<RibbonApplicationButton>("ApplicationButton"));
        return driver.Named<RibbonBackstage>("Backstage");
    }

    /// <summary>
    /// Expects the backstage to sit in the overlay layer at the window's full client size, with the
    /// Open tab selected. Esc must then detach it from the visual tree and give focus back to the
    /// application button.
    /// </summary>
    [AvaloniaFact]
    public void ApplicationButtonOpensTheBackstageOverTheWindowAndEscOrItsCloseButtonReturnToTheRibbon()
    {
        var driver = new RibbonViewDriver();
        var backstage = OpenBackstage(driver);
        Assert.True(driver.Named<Ribbon>("MainRibbon").IsBackstageOpen);
        Assert.IsType<OverlayLayer>(backstage.GetVisualParent());
        Assert.Equal(driver.Window.ClientSize, backstage.Bounds.Size);
        Assert.Same(driver.Named<RibbonBackstageTabItem>("OpenBackstageTab"), backstage.SelectedItem);

        driver.Key(Key.Escape);
        Assert.False(backstage.IsOpen);
        Assert.Null(backstage.GetVisualParent());
        Assert.Same(driver.Named<RibbonApplicationButton>("ApplicationButton"), driver.Focused);

        // The return value is dropped and the first reference is kept, which expects the named
        // backstage to be the same control each time it opens.
        OpenBackstage(driver);
        driver.Click(backstage.GetVisualDescendants().OfType<RibbonBackstageCloseButton>().Single());
        Assert.False(backstage.IsOpen);
    }

    /// <summary>
    /// Expects the Pinned, Today and Older groups in that order. Pinning a document moves it to the
    /// top of the pinned group, and clicking a document reports it and closes the backstage.
    /// </summary>
    [AvaloniaFact]
    public void RecentDocumentsStandInTheirGroupsPinningMovesOneAndAClickOpensIt()
    {
        var driver = new RibbonViewDriver();
        OpenBackstage(driver);
        var list = driver.Named<RecentDocumentControl>("RecentDocumentList");
        // Rows lists the realized containers in index order. A group header is written as its data
        // context in brackets and a document as its name, so the expected arrays read like the
        // grouped list.
        string[] Rows() => list.GetRealizedContainers().OrderBy(list.IndexFromContainer)
            .Select(c => c is RecentDocumentItem document ? document.DocumentName! : $"[{c.DataContext}]").ToArray();
        RecentDocumentItem Document(string name) => list.GetRealizedContainers().OfType<RecentDocumentItem>().Single(d => d.DocumentName == name);
        Assert.Equal(new[] { "[Pinned]", "Notes.txt", "Report.docx", "[Today]", "Letter.docx", "Budget 2026.xlsx", "[Older]", "Minutes.docx" }, Rows());

        // The pin is the only ToggleButton inside the document row. The extra Settle gives the
        // regrouped list another dispatcher and layout pass before Rows reads it.
        driver.Click(Document("Letter.docx").GetVisualDescendants().OfType<ToggleButton>().Single());
        driver.Settle();
        Assert.Equal(new[] { "[Pinned]", "Letter.docx", "Notes.txt", "Report.docx", "[Today]", "Budget 2026.xlsx", "[Older]", "Minutes.docx" }, Rows());

        driver.Click(Document("Minutes.docx"));
        Assert.Equal("Ribbon: Opened Minutes.docx.", driver.Status);
        Assert.False(driver.Named<RibbonBackstage>("Backstage").IsOpen);

        // A document whose location changes takes the name of the new location
        var minutes = Document("Minutes.docx");
        minutes.Location = new Uri("file:///home/user/Archive/Agenda.docx");
        Assert.Equal("Agenda.docx", minutes.DocumentName);
    }

    /// <summary>
    /// Selecting the Share tab must make its task tab control the backstage's selected content. The
    /// Publish button is picked by visible content, so only the button of the shown task page
    /// matches.
    /// </summary>
    [AvaloniaFact]
    public void BackstageTabShowsItsTaskTabsAndAHeaderButtonRunsItsCommandAndCloses()
    {
        var driver = new RibbonViewDriver();
        var backstage = OpenBackstage(driver);
        driver.Click(driver.Named<RibbonBackstageTabItem>("ShareBackstageTab"));
        var tasks = driver.Named<TaskTabControl>("ShareTasks");
        Assert.Same(tasks, backstage.SelectedContent);
        Assert.True(tasks.IsEffectivelyVisible);

        driver.Click(driver.Named<TaskTabItem>("PublishTask"));
        var publish = tasks.GetVisualDescendants().OfType<Button>().Single(b => b.IsEffectivelyVisible && (string?)b.Content == "Publish");
        driver.Click(publish);
        Assert.Equal("Ribbon: Publish as PDF clicked.", driver.Status);

        // A header button both runs its command and closes the backstage.
        driver.Click(driver.Named<RibbonBackstageHeaderButton>("SaveBackstageButton"));
        Assert.Equal("Ribbon: Save clicked.", driver.Status);
        Assert.False(backstage.IsOpen);
    }

    /// <summary>
    /// Expects the contextual tab's header to be hidden until the sample text is clicked. It then
    /// shows with the group band matching the header in x position and width. After Deselect both
    /// hide again and the Home tab is reselected.
    /// </summary>
    [AvaloniaFact]
    public void ContextualTabGroupShowsItsTabsWhileTheSampleTextIsSelected()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");
        var tab = driver.Named<RibbonTabItem>("TextFormatTab");
        var group = driver.Named<RibbonContextualTabGroup>("TextToolsGroup");
        RibbonTabHeader Header() => ribbon.GetVisualDescendants().OfType<RibbonTabHeader>().Single(h => h.DataContext == tab);
        Assert.False(Header().IsVisible);

        driver.Click(driver.Named<TextBlock>("SampleText"));
        Assert.True(Header().IsEffectivelyVisible);
        Assert.True(group.IsEffectivelyVisible);
        Assert.Equal(Header().TranslatePoint(default, driver.Window)!.Value.X, group.TranslatePoint(default, driver.Window)!.Value.X);
        Assert.Equal(Header().Bounds.Width, group.Bounds.Width);

        // x = 0.1 aims the click at the left tenth of the header.
        driver.Click(Header(), 0.1);
        Assert.Same(tab, ribbon.SelectedItem);
        driver.Click(driver.Named<BarButton>("DeselectButton"));
        Assert.False(Header().IsVisible);
        Assert.False(group.IsEffectivelyVisible);
        Assert.Same(driver.Named<RibbonTabItem>("HomeTab"), ribbon.SelectedItem);
    }

    /// <summary>
    /// The footer starts hidden. The View tab's message button shows it with its message, and its
    /// only button hides it and clears the ribbon's IsFooterVisible.
    /// </summary>
    [AvaloniaFact]
    public void FooterShowsItsMessageAndCloses()
    {
        var driver = new RibbonViewDriver();
        var footer = driver.Named<RibbonFooterControl>("Footer");
        Assert.False(footer.IsEffectivelyVisible);
        driver.Select("ViewTab");
        driver.Click(driver.Named<BarButton>("MessageBarButton"));
        Assert.True(footer.IsEffectivelyVisible);
        Assert.Contains(footer.GetVisualDescendants().OfType<TextBlock>(), t => t.Text!.StartsWith("This document was recovered"));

        driver.Click(footer.GetVisualDescendants().OfType<Button>().Single());
        Assert.False(footer.IsEffectivelyVisible);
        Assert.False(driver.Named<Ribbon>("MainRibbon").IsFooterVisible);
    }

    /// <summary>
    /// Two clicks on a header with no Wait between them count as a double click and minimize the
    /// ribbon. The groups then live in another top level, as the TopLevel check on Paste shows.
    /// </summary>
    [AvaloniaFact]
    public void DoubleClickOnATabMinimizesTheRibbonATabClickShowsItsGroupsInAPopupAndADoubleClickRestores()
    {
        var driver = new RibbonViewDriver();
        var ribbon = driver.Named<Ribbon>("MainRibbon");
        RibbonTabHeader Header(string name) => ribbon.GetVisualDescendants().OfType<RibbonTabHeader>().Single(h => h.DataContext == driver.Named<RibbonTabItem>(name));
        var paste = driver.Named<BarButton>("PasteButton");

        driver.Click(Header("HomeTab"), 0.1);
        driver.Click(Header("HomeTab"), 0.1);
        Assert.True(ribbon.IsMinimized);
        Assert.NotSame(driver.Window, TopLevel.GetTopLevel(paste));

        // Waiting 600 ms keeps the next click from pairing with the previous one as a double
        // click.
        driver.Wait(600);
        driver.Click(Header("InsertTab"), 0.1);
        Assert.True(ribbon.IsMinimizedPopupOpen);
        var table = driver.Named<BarPopupButton>("TableButton");
        Assert.True(table.IsEffectivelyVisible);
        // Inside the popup the Table button has no Ribbon ancestor, because the groups are shown
        // outside the ribbon's visual tree.
        Assert.Null(table.FindAncestorOfType<Ribbon>());
        driver.Wait(600);
        driver.Click(Header("HomeTab"), 0.1);
        Assert.True(ribbon.IsMinimizedPopupOpen);
        Assert.True(paste.IsEffectivelyVisible);
        driver.Click(paste);
        Assert.Equal("Ribbon: Pasted (1).", driver.Status);
        // Running a command from the popup also closes the popup.
        Assert.False(ribbon.IsMinimizedPopupOpen);

        // Esc or a click on the tab of the open popup closes it; a double click restores the ribbon
        driver.Wait(600);
        driver.Click(Header("HomeTab"), 0.1);
        Assert.True(ribbon.IsMinimizedPopupOpen);
        driver.Key(Key.Escape);
        Assert.False(ribbon.IsMinimizedPopupOpen);
        driver.Wait(600);
        driver.Click(Header("HomeTab"), 0.1);
        Assert.True(ribbon.IsMinimizedPopupOpen);
        driver.Wait(600);
        driver.Click(Header("HomeTab"), 0.1);
        Assert.False(ribbon.IsMinimizedPopupOpen);
        // After a wait, two quick clicks make a double click again. This restores the ribbon and
        // puts Paste back under it.
        driver.Wait(600);
        driver.Click(Header("HomeTab"), 0.1);
        driver.Click(Header("HomeTab"), 0.1);
        Assert.False(ribbon.IsMinimized);
        Assert.False(ribbon.IsMinimizedPopupOpen);
        Assert.Same(ribbon, paste.FindAncestorOfType<Ribbon>());

        // The options menu minimizes it too
        var options = ribbon.GetVisualDescendants().OfType<RibbonOptionsButton>().Single();
        // Show Tabs Only in the options menu sets IsMinimized, just as the double click did.
        driver.Click(options);
        driver.Click(options.Items.OfType<BarMenuItem>().Single(i => i.Label == "Show Tabs Only"));
        Assert.True(ribbon.IsMinimized);
    }
}
