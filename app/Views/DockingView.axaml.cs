using System;
using System.IO;
using System.Linq;
using System.Text;
using Avalonia.Controls;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;

namespace ExampleApp.Views;

/// <summary>A dock site with a tabbed workspace of documents and tool windows docked left, right and bottom.</summary>
public partial class DockingView : UserControl
{
    private static readonly Guid NotesId = new("a1f0c7a2-5e0b-4d3c-9a61-0d2f3b7e1007");
    private readonly DockSiteLayoutSerializer layoutSerializer = new() { DocumentWindowDeserializationBehavior = DockingWindowDeserializationBehavior.LazyLoad };
    private int documentCount = 2;

    public DockingView()
    {
        InitializeComponent();
        Site.WindowsOpened += (_, e) => Report("Opened", e);
        Site.WindowsClosed += (_, e) => Report("Closed", e);
        Site.WindowActivated += (_, e) => DockingStatus.Text = $"Active: {e.Window?.Title}";
    }

    private void Report(string what, DockingWindowsEventArgs e) => DockingStatus.Text = $"{what}: {string.Join(", ", e.Windows.Select(x => x.Title))}";

    /// <summary>Opens a new document in the workspace and activates it.</summary>
    public DocumentWindow NewDocument()
    {
        documentCount++;
        var document = new DocumentWindow { Title = $"Document{documentCount}.txt", Content = new TextBox { AcceptsReturn = true, Text = $"Document {documentCount}" }, DockSite = Site };
        document.Activate(true);
        return document;
    }

    /// <summary>The file beside the program that holds the saved layout.</summary>
    public static string LayoutPath => Path.Combine(AppContext.BaseDirectory, "DockingLayout.xml");

    /// <summary>Saves the layout of the site as XML text to <see cref="LayoutPath"/>.</summary>
    public string SaveLayout()
    {
        var layout = layoutSerializer.SaveToString(Site);
        // The serializer's XML declares UTF-16 (it is written to a string), so the file is encoded to match.
        File.WriteAllText(LayoutPath, layout, Encoding.Unicode);
        DockingStatus.Text = $"Layout saved to {LayoutPath}";
        return layout;
    }

    /// <summary>Restores the layout saved in <see cref="LayoutPath"/>; a saved document that is not open (Notes) waits until it is opened.</summary>
    public void RestoreLayout()
    {
        if (!File.Exists(LayoutPath))
            return;
        layoutSerializer.LoadFromString(Site, File.ReadAllText(LayoutPath));
        MdiKindButton.Content = DocumentWorkspace.Content is StandardMdiHost ? "Tabbed MDI" : "Standard MDI";
        DockingStatus.Text = "Layout restored";
    }

    /// <summary>Creates the Notes document on demand and opens it: in its saved place when the restored layout holds one.</summary>
    public DocumentWindow OpenNotes()
    {
        var notes = Site.DocumentWindows.FirstOrDefault(x => x.UniqueId == NotesId)
            ?? new DocumentWindow { UniqueId = NotesId, Title = "Notes.txt", Content = new TextBox { AcceptsReturn = true, Text = "Notes" }, DockSite = Site };
        notes.Activate(true);
        return notes;
    }

    private void OnSaveLayout(object? sender, RoutedEventArgs e) => SaveLayout();

    private void OnRestoreLayout(object? sender, RoutedEventArgs e) => RestoreLayout();

    private void OnOpenNotes(object? sender, RoutedEventArgs e) => OpenNotes();

    private void OnNewDocument(object? sender, RoutedEventArgs e) => NewDocument();

    private void OnToggleExplorer(object? sender, RoutedEventArgs e)
    {
        if (Explorer.IsOpen)
            Explorer.Close();
        else
            Explorer.Activate(true);
    }

    private void OnActivateOutput(object? sender, RoutedEventArgs e) => Output.Activate(true);

    private void OnPropertiesToLeft(object? sender, RoutedEventArgs e) => Properties.DockTo(Site.PrimaryDockHost, Dock.Left);

    private void OnPropertiesToOutput(object? sender, RoutedEventArgs e)
    {
        if (Output.ParentContainer is { } container)
            Properties.AttachTo(container);
    }

    private void OnCloseAll(object? sender, RoutedEventArgs e) => Site.CloseAll(true);

    /// <summary>Dragged tool windows stay in place until dropped, and float there unless dropped on a guide.</summary>
    private void OnTabbedDraggingChanged(object? sender, RoutedEventArgs e) => Site.IsTabbedDraggingEnabled = TabbedDraggingCheckBox.IsChecked == true;

    /// <summary>Switches the workspace between tabbed and standard MDI; the documents move to the new host.</summary>
    private void OnToggleMdiKind(object? sender, RoutedEventArgs e)
    {
        var isStandard = DocumentWorkspace.Content is StandardMdiHost;
        DocumentWorkspace.Content = isStandard ? new TabbedMdiHost() : new StandardMdiHost();
        MdiKindButton.Content = isStandard ? "Standard MDI" : "Tabbed MDI";
    }
}
