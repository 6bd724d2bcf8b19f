using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace ExampleApp.Views;

/// <summary>A text style of the example's style gallery.</summary>
public sealed record TextStyle(string Name, string Category, double FontSize, FontWeight Weight, IBrush Foreground);

/// <summary>The example of the Bars (005): a main menu and a ribbon with tabs, groups of buttons, toggle, popup and split buttons, combo boxes,
/// a text box, a gallery with live preview and a size picker, a quick access toolbar, a tab-row toolbar and the options menu, and a standalone
/// toolbar under the ribbon; the status line shows what they did, the sample text wears the picked style.</summary>
public partial class RibbonView : UserControl
{
    private int pasteCount;
    private int undoableCount;

    public RibbonView()
    {
        PasteCommand = new DelegateCommand<object?>(_ => Report($"Pasted ({++pasteCount}).", undoable: true));
        CutCommand = new DelegateCommand<object?>(_ => Report("Cut.", undoable: true));
        CopyCommand = new DelegateCommand<object?>(_ => Report("Copied."));
        UndoCommand = new DelegateCommand<object?>(_ => Report($"Undone ({--undoableCount} left)."), _ => undoableCount > 0);
        RunCommand = new DelegateCommand<object?>(p => Report($"{p} clicked."));
        ToggleCommand = new DelegateCommand<object?>(p => Report(p is BarToggleButton toggle ? $"{BarControlService.GetLabel(toggle)} is {(toggle.IsChecked ? "on" : "off")}." : ""));
        LauncherCommand = new DelegateCommand<object?>(p => Report($"{p} options opened."));
        CheckCommand = new DelegateCommand<object?>(p => Report(p is BarMenuItem item ? $"{item.Label} is {(item.IsChecked ? "on" : "off")}." : ""));
        TableCommand = new DelegateCommand<object?>(p => Report(p is PixelSize size ? $"Inserted a {size.Width} x {size.Height} table." : ""));
        FontCommand = new DelegateCommand<object?>(p => Report($"Font: {p}."));
        SizeCommand = new DelegateCommand<object?>(p => Report($"Font size: {p}."));
        FindCommand = new DelegateCommand<object?>(p => Report($"Find \"{p}\"."));
        StyleCommand = new TextStyleCommand(this);
        ResetStyleCommand = new DelegateCommand<object?>(_ => ApplyStyle(null, commit: true));
        OpenDocumentCommand = new DelegateCommand<object?>(p =>
        {
            MainRibbon.IsBackstageOpen = false;
            Report(p is RecentDocumentItem document ? $"Opened {document.DocumentName}." : "");
        });
        ShowFooterCommand = new DelegateCommand<object?>(_ => MainRibbon.IsFooterVisible = true);
        DeselectCommand = new DelegateCommand<object?>(_ => SelectSampleText(false));
        var now = DateTime.Now;
        // The pinned documents first, then by the day they were opened; the latest first
        RecentDocuments = new(new RecentDocumentItem[]
        {
            new() { Location = new Uri("file:///home/user/Documents/Report.docx"), IsPinned = true, LastOpenedDateTime = now.AddDays(-3) },
            new() { Location = new Uri("file:///home/user/Documents/Budget 2026.xlsx"), LastOpenedDateTime = now.AddHours(-1) },
            new() { Location = new Uri("file:///home/user/Projects/Notes.txt"), IsPinned = true, LastOpenedDateTime = now.AddMinutes(-20) },
            new() { Location = new Uri("file:///home/user/Documents/Letter.docx"), LastOpenedDateTime = now.AddMinutes(-5) },
            new() { Location = new Uri("file:///home/user/Archive/Minutes.docx"), LastOpenedDateTime = now.AddDays(-12) },
        }.OrderByDescending(d => d.LastOpenedDateTime), d => d.IsPinned ? "Pinned" : d.LastOpenedDateTime.Date == DateTime.Today ? "Today" : "Older", "Pinned", "Today", "Older");
        DataContext = this;
        InitializeComponent();
        MainRibbon.QuickAccessToolBarItemAdded += (s, e) => Report($"{BarControlService.GetLabel(e.Item)} added to the Quick Access Toolbar.");
        foreach (RecentDocumentItem document in RecentDocuments)
            document.SmallIcon = Resources["DocumentIcon"];
        SampleText.PointerPressed += (s, e) =>
        {
            if (e.GetCurrentPoint(SampleText).Properties.IsLeftButtonPressed)
                SelectSampleText(!TextToolsGroup.IsVisible);
        };
    }

    public DelegateCommand<object?> PasteCommand { get; }
    public DelegateCommand<object?> CutCommand { get; }
    public DelegateCommand<object?> CopyCommand { get; }
    public DelegateCommand<object?> UndoCommand { get; }
    public DelegateCommand<object?> RunCommand { get; }
    public DelegateCommand<object?> ToggleCommand { get; }
    public DelegateCommand<object?> LauncherCommand { get; }
    public DelegateCommand<object?> CheckCommand { get; }
    public DelegateCommand<object?> TableCommand { get; }
    public DelegateCommand<object?> FontCommand { get; }
    public DelegateCommand<object?> SizeCommand { get; }
    public DelegateCommand<object?> FindCommand { get; }
    public DelegateCommand<object?> ResetStyleCommand { get; }
    public IPreviewableCommand StyleCommand { get; }
    public DelegateCommand<object?> OpenDocumentCommand { get; }
    public DelegateCommand<object?> ShowFooterCommand { get; }
    public DelegateCommand<object?> DeselectCommand { get; }

    /// <summary>The documents of the backstage's recent document list.</summary>
    public GroupedCollectionView<RecentDocumentItem> RecentDocuments { get; }

    /// <summary>Selects or deselects the sample text; while it is selected, the ribbon shows the Text Tools contextual tabs.</summary>
    private void SelectSampleText(bool select)
    {
        TextToolsGroup.IsVisible = select;
        SampleText.Background = select ? new SolidColorBrush(Color.FromRgb(0xCC, 0xE4, 0xF7)) : Brushes.Transparent;
        Report(select ? "Sample text selected." : "Sample text deselected.");
    }

    public string[] Fonts { get; } = { "Arial", "Calibri", "Cambria", "Courier New", "Georgia", "Times New Roman", "Verdana" };
    public string[] Sizes { get; } = { "8", "10", "12", "14", "18", "24" };

    /// <summary>The styles of the gallery, grouped by category; the gallery's menu filters them by category.</summary>
    public GroupedCollectionView<TextStyle> Styles { get; } = new(new TextStyle[]
    {
        new("Title", "Headings", 18, FontWeight.Bold, Brushes.DarkSlateBlue),
        new("Heading 1", "Headings", 15, FontWeight.Bold, Brushes.SteelBlue),
        new("Heading 2", "Headings", 13, FontWeight.SemiBold, Brushes.SteelBlue),
        new("Heading 3", "Headings", 12, FontWeight.SemiBold, Brushes.Gray),
        new("Normal", "Body", 12, FontWeight.Normal, Brushes.Black),
        new("Quote", "Body", 12, FontWeight.Light, Brushes.DimGray),
        new("Strong", "Body", 12, FontWeight.Bold, Brushes.Black),
        new("Emphasis", "Body", 12, FontWeight.Normal, Brushes.DarkRed),
        new("Code", "Body", 11, FontWeight.Normal, Brushes.DarkGreen),
        new("Caption", "Notes", 10, FontWeight.Normal, Brushes.Gray),
        new("Footnote", "Notes", 9, FontWeight.Normal, Brushes.Gray),
        new("Warning", "Notes", 12, FontWeight.Bold, Brushes.OrangeRed),
    }, s => s.Category);

    private TextStyle? committedStyle;

    /// <summary>Shows the style on the sample text; a committed style stays, a previewed one lasts until the preview is cancelled.</summary>
    private void ApplyStyle(TextStyle? style, bool commit)
    {
        if (commit)
            committedStyle = style;
        SampleText.FontSize = style?.FontSize ?? 12;
        SampleText.FontWeight = style?.Weight ?? FontWeight.Normal;
        SampleText.Foreground = style?.Foreground ?? Brushes.Black;
        Report(commit ? $"Style: {style?.Name ?? "none"}." : $"Previewing {style?.Name}.");
    }

    /// <summary>The gallery's command: previews a style while an item is hovered, restores the committed one on leave, commits on click.</summary>
    private sealed class TextStyleCommand(RibbonView view) : IPreviewableCommand
    {
        public event EventHandler? CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object? parameter) => true;
        public void Execute(object? parameter) => view.ApplyStyle(parameter as TextStyle, commit: true);
        public void Preview(object? parameter) => view.ApplyStyle(parameter as TextStyle, commit: false);
        public void CancelPreview(object? parameter) => view.ApplyStyle(view.committedStyle, commit: true);
    }

    private void Report(string text, bool undoable = false)
    {
        if (undoable)
            undoableCount++;
        UndoCommand.RaiseCanExecuteChanged();
        StatusText.Text = "Ribbon: " + text;
    }
}
