/*
 * Fills the macOS theme sample with fixed data: five file rows become the items source of Files,
 * and three tags are added one by one to Tags.
 */
using Avalonia.Controls;

namespace ExampleApp.Views;

public partial class MacOsThemeView : UserControl
{
    public record FileEntry(string Name, string Kind, int Size);

    public MacOsThemeView()
    {
        InitializeComponent();
        // Set after InitializeComponent, which creates the named Files control.
        Files.ItemsSource = new[]
        {
            new FileEntry("Readme.md", "Text", 4),
            new FileEntry("Logo.png", "Image", 120),
            new FileEntry("Budget.xlsx", "Sheet", 56),
            new FileEntry("Notes.txt", "Text", 2),
            new FileEntry("Song.mp3", "Audio", 5400),
        };
        foreach (var tag in new[] { "red", "work", "archive" })
            Tags.Items.Add(tag);
    }
}
