/*
 * Checks that the example application uses the macOS theme, that the theme's resource keys
 * resolve, and that its templates react to data and window state. ShowView selects the theme tab
 * before showing the main window and runs the dispatcher, so the view is built and laid out. Part
 * then finds named template parts by searching the visual tree. Brush checks compare instances
 * with Assert.Same, so a template must use the exact shared resource and not a copy.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ExampleApp.Views;
using Ursa.Controls;
using Xunit;

namespace Tests.MacOsTheme;

public class MacOsThemeTests
{
    /// <summary>
    /// Looks the key up from the application and throws on null, so a missing key fails the test.
    /// </summary>
    private static object Resource(object key) => Application.Current!.FindResource(key)!;

    private static (Window Window, MacOsThemeView View) ShowView()
    {
        var window = new ExampleApp.MainWindow();
        var tabs = window.FindControl<TabControl>("PartsTabs")!;
        tabs.SelectedItem = tabs.Items.OfType<TabItem>().First(t => t.Content is MacOsThemeView);
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return (window, (MacOsThemeView)((TabItem)tabs.SelectedItem!).Content!);
    }

    /// <summary>
    /// Searches visual descendants rather than a name scope, so parts inside control templates are
    /// found. The first match wins.
    /// </summary>
    private static T Part<T>(Visual parent, string name) where T : Control =>
        parent.GetVisualDescendants().OfType<T>().First(c => c.Name == name);

    [AvaloniaFact]
    public void TheAppWearsTheThemeAndItResolvesItsKeys()
    {
        Assert.Contains(Application.Current!.Styles, s => s is Daldevel.AvaloniaTheme.MacOS.MacOsTheme);
        Assert.Equal(13.0, Resource("ControlFontSize"));
        Assert.Equal(new Thickness(3), Resource("FocusBorderThickness"));
        Assert.IsType<BoxShadows>(Resource("TextBoxBorderShadows"));
        // The two keys must resolve to one and the same theme instance.
        Assert.Same(Resource("FluentExpanderToggleButtonTheme"), Resource("ExpanderToggleButtonTheme"));
        Assert.Equal(typeof(DataGridRow), ((ControlTheme)Resource(typeof(DataGridRow))).TargetType);
        var closableTagStyle = (ControlTheme)Resource("ClosableTagStyle");
        // The ClosableTag style builds on the theme registered for the ClosableTag type.
        Assert.Same(Resource(typeof(ClosableTag)), closableTagStyle.BasedOn);
        // The palette brushes follow the Fluent system colours they are built from.
        Assert.Equal((Color)Resource("SystemAccentColor"), ((ISolidColorBrush)Resource("DataGridItemBackgroundSelected")).Color);
        Assert.Equal(0.4, ((IBrush)Resource("TextBoxBottomBorderBrush")).Opacity);
        foreach (var key in new[] { "ForegroundLowBrush", "TagInputTagBackgroundBrush", "DataGridItemBackgroundAlternating", "SelectionInInactiveWindow" })
            Assert.IsAssignableFrom<ISolidColorBrush>(Resource(key));
    }

    [AvaloniaFact]
    public void DataGridRowsAlternateTheirBackground()
    {
        var (_, view) = ShowView();
        var grid = view.FindControl<DataGrid>("Files")!;
        // Rows are ordered by index, and at least four are needed so both even and odd rows are
        // checked more than once.
        var rows = grid.GetVisualDescendants().OfType<DataGridRow>().OrderBy(r => r.Index).ToList();
        Assert.True(rows.Count >= 4);
        foreach (var row in rows)
        {
            // Odd rows take the alternating brush and even rows the grid's own RowBackground. For
            // example, rows 1 and 3 alternate while rows 0 and 2 do not.
            var expected = row.Index % 2 == 1 ? Resource("DataGridItemBackgroundAlternating") : grid.RowBackground;
            Assert.Same(expected, row.Background);
            Assert.Same(row.Background, Part<Border>(row, "ItemBorder").Background);
        }
    }

    [AvaloniaFact]
    public void TheSelectionColourChangesWhenTheWindowLosesActivation()
    {
        var (window, view) = ShowView();
        var grid = view.FindControl<DataGrid>("Files")!;
        grid.SelectedIndex = 1;
        Dispatcher.UIThread.RunJobs();
        // Row 1 is odd, so the selected brush must override the alternating one.
        var itemBorder = Part<Border>(grid.GetVisualDescendants().OfType<DataGridRow>().First(r => r.Index == 1), "ItemBorder");
        Assert.True(window.IsActive);
        Assert.Same(Resource("DataGridItemBackgroundSelected"), itemBorder.Background);

        // Hiding the window deactivates it, which switches the selection to the inactive-window
        // brush; showing it again restores the active brush.
        window.Hide();
        Dispatcher.UIThread.RunJobs();
        Assert.False(window.IsActive);
        Assert.Same(Resource("SelectionInInactiveWindow"), itemBorder.Background);

        window.Show();
        Dispatcher.UIThread.RunJobs();
        Assert.Same(Resource("DataGridItemBackgroundSelected"), itemBorder.Background);
    }

    [AvaloniaFact]
    public void TheExpanderShowsTheThemesChevron()
    {
        var (_, view) = ShowView();
        var header = Part<ToggleButton>(view.FindControl<Expander>("Details")!, "ExpanderHeader");
        Assert.Same(Resource("FluentExpanderToggleButtonRightTheme"), header.Theme);
        Assert.Equal(Resource("ExpanderChevronWidth"), Part<Path>(header, "ExpandCollapseChevron").Height);
    }

    [AvaloniaFact]
    public void TagInputShowsItsWatermarkWhenEmptyAndTagsWhenItHasItems()
    {
        var (_, view) = ShowView();
        var empty = view.FindControl<TagInput>("EmptyTags")!;
        var tags = view.FindControl<TagInput>("Tags")!;
        // The watermark is visible only while a TagInput has no items.
        Assert.True(Part<TextBlock>(empty, "PART_Watermark").IsVisible);
        Assert.Equal("No tags yet", Part<TextBlock>(empty, "PART_Watermark").Text);
        Assert.False(Part<TextBlock>(tags, "PART_Watermark").IsVisible);
        var shown = tags.GetVisualDescendants().OfType<ClosableTag>().ToList();
        // Tags are shown in item order, each with the theme's tag background.
        Assert.Equal(tags.Items.Cast<object>(), shown.Select(t => t.Content));
        Assert.All(shown, t => Assert.Same(Resource("TagInputTagBackgroundBrush"), t.Background));

        // Adding and then clearing items toggles the watermark, so it follows collection changes
        // and not only the initial state.
        empty.Items.Add("new");
        Assert.False(Part<TextBlock>(empty, "PART_Watermark").IsVisible);
        empty.Items.Clear();
        Assert.True(Part<TextBlock>(empty, "PART_Watermark").IsVisible);
    }
}
