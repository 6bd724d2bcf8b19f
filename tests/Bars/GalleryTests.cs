/*
 * Exercises the style gallery and the table size picker of the example through the driver. Item
 * finds a realized gallery container by the Name of its TextStyle content, so it serves both the
 * in-ribbon gallery and the More button's menu gallery. The tests cover row scrolling, grouping
 * and category filtering in the menu gallery, live preview on hover and its revert on leave,
 * left-button commit, and the size picker's highlight and heading.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Xunit;

namespace Tests.Bars;

/// <summary>The gallery jobs of the example: the style gallery in the ribbon with its menu, and the size picker.</summary>
public class GalleryTests
{
    /// <summary>
    /// Single throws unless exactly one realized container carries that style name, so an item that
    /// is not realized cannot be found.
    /// </summary>
    private static BarGalleryItem Item(BarGalleryBase gallery, string styleName)
        => gallery.GetRealizedContainers().OfType<BarGalleryItem>().Single(c => (c.Content as ExampleApp.Views.TextStyle)?.Name == styleName);

    [AvaloniaFact]
    public void RibbonGalleryScrollsAndItsMoreButtonOpensTheMenuGalleryWithCategoriesAndFilter()
    {
        var driver = new RibbonViewDriver();
        driver.Select("FormatTab");
        var gallery = driver.Named<RibbonGallery>("StyleGallery");
        // ItemsPanelRoot is cast to the gallery panel to read FirstRowIndex, the row shown at the
        // top; scrolling up is unavailable at row 0.
        var panel = (RibbonGalleryPanel)gallery.ItemsPanelRoot!;
        Assert.Equal(0, panel.FirstRowIndex);
        Assert.False(gallery.ScrollUpCommand.CanExecute(null));

        // One click on scroll-down advances the first row by exactly one and enables scrolling up.
        driver.Click(gallery.GetVisualDescendants().OfType<RibbonGalleryScrollDownButton>().Single());
        Assert.Equal(1, panel.FirstRowIndex);
        Assert.True(gallery.ScrollUpCommand.CanExecute(null));

        var more = gallery.GetVisualDescendants().OfType<RibbonGalleryMoreButton>().Single();
        driver.Click(more);
        Assert.True(more.IsOpen);
        var menuGallery = more.GetRealizedContainers().OfType<BarMenuGallery>().Single();
        // The groups appear in the order Headings, Body, Notes and hold 12 items between them.
        Assert.Equal(new[] { "Headings", "Body", "Notes" }, menuGallery.GetRealizedContainers().OfType<GroupItem>().Select(g => g.DataContext!.ToString()));
        Assert.Equal(12, menuGallery.GetRealizedContainers().OfType<BarGalleryItem>().Count());

        // The filter button lists the categories; picking one leaves its items only
        var filter = menuGallery.GetVisualDescendants().OfType<BarMenuGalleryFilterButton>().Single();
        Assert.True(filter.IsEffectivelyVisible);
        driver.Click(filter);
        // The filter menu lists All first, then the categories alphabetically, which differs from
        // the group order above.
        Assert.Equal(new[] { "All", "Body", "Headings", "Notes" }, filter.Items.OfType<BarMenuItem>().Select(i => i.Label));
        // Choosing Body closes the filter menu and makes Body its label. It also leaves only that
        // group and its five items realized.
        driver.Click(filter.Items.OfType<BarMenuItem>().Single(i => i.Label == "Body"));
        Assert.False(filter.IsOpen);
        Assert.Equal("Body", filter.Label);
        Assert.Equal(new[] { "Body" }, menuGallery.GetRealizedContainers().OfType<GroupItem>().Select(g => g.DataContext!.ToString()));
        Assert.Equal(new[] { "Normal", "Quote", "Strong", "Emphasis", "Code" },
            menuGallery.GetRealizedContainers().OfType<BarGalleryItem>().Select(c => ((ExampleApp.Views.TextStyle)c.Content!).Name));

        // Committing from the menu gallery reports the style and closes the More popup.
        driver.Click(Item(menuGallery, "Strong"));
        Assert.Equal("Ribbon: Style: Strong.", driver.Status);
        Assert.False(more.IsOpen);
    }

    [AvaloniaFact]
    public void HoveringAnItemPreviewsItLeavingRevertsAndClickingCommits()
    {
        var driver = new RibbonViewDriver();
        driver.Select("FormatTab");
        var gallery = driver.Named<RibbonGallery>("StyleGallery");
        var sample = driver.Named<TextBlock>("SampleText");

        // The preview starts only after a delay, so the test waits 600 ms before checking the
        // status and the bold sample.
        driver.Hover(Item(gallery, "Title"));
        driver.Wait(600);
        Assert.Equal("Ribbon: Previewing Title.", driver.Status);
        Assert.Equal(FontWeight.Bold, sample.FontWeight);

        // Moving the pointer off the gallery onto the status text reverts the preview at once,
        // with no wait.
        driver.Hover(driver.Named<TextBlock>("StatusText"));
        Assert.Equal("Ribbon: Style: none.", driver.Status);
        Assert.Equal(FontWeight.Normal, sample.FontWeight);

        // Only the left button commits an item
        driver.Click(Item(gallery, "Heading 1"), button: MouseButton.Middle);
        Assert.Equal("Ribbon: Style: none.", driver.Status);
        Assert.Null(gallery.SelectedItem);

        // A left click commits the style. The sample takes its size of 15, and SelectedItem
        // becomes the item's TextStyle content.
        driver.Click(Item(gallery, "Heading 1"));
        Assert.Equal("Ribbon: Style: Heading 1.", driver.Status);
        Assert.Equal(15, sample.FontSize);
        Assert.Same(gallery.SelectedItem, Item(gallery, "Heading 1").Content);
    }

    [AvaloniaFact]
    public void SizePickerHighlightsTheRowsAndColumnsUpToTheHoveredCellWithItsHeadingAndAClickCommits()
    {
        var driver = new RibbonViewDriver();
        driver.Select("InsertTab");
        var table = driver.Named<BarPopupButton>("TableButton");
        driver.Click(table);
        var picker = driver.Named<BarSizeSelectionMenuGallery>("TableSizePicker");
        Assert.Equal("Insert Table", picker.HeadingText);
        // The picker realizes 80 cells, each with a PixelSize of columns and rows as its
        // DataContext.
        var cells = picker.GetRealizedContainers().OfType<BarGalleryItem>().ToList();
        Assert.Equal(80, cells.Count);

        // Hovering the 4 x 3 cell highlights every cell with Width at most 4 and Height at most 3,
        // so 4 × 3 = 12 cells, and writes that size into the heading.
        driver.Hover(cells.Single(c => c.DataContext is PixelSize { Width: 4, Height: 3 }));
        Assert.Equal("4 x 3 Table", picker.HeadingText);
        Assert.Equal(12, cells.Count(c => c.IsHighlighted));
        Assert.All(cells.Where(c => c.IsHighlighted), c => Assert.True(c.DataContext is PixelSize { Width: <= 4, Height: <= 3 }));

        // A click commits the clicked size, here 2 x 5, and closes the Table popup.
        driver.Click(cells.Single(c => c.DataContext is PixelSize { Width: 2, Height: 5 }));
        Assert.Equal("Ribbon: Inserted a 2 x 5 table.", driver.Status);
        Assert.False(table.IsOpen);
    }
}
