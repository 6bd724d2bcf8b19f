using System.Linq;
using Avalonia.Controls;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking;

namespace ExampleApp.Views;

/// <summary>A dock site with a tabbed workspace of documents and tool windows docked left, right and bottom.</summary>
public partial class DockingView : UserControl
{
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
        var document = new DocumentWindow(Site) { Title = $"Document{documentCount}.txt", Content = new TextBox { AcceptsReturn = true, Text = $"Document {documentCount}" } };
        document.Activate();
        return document;
    }

    private void OnNewDocument(object? sender, RoutedEventArgs e) => NewDocument();

    private void OnToggleExplorer(object? sender, RoutedEventArgs e)
    {
        if (Explorer.IsOpen)
            Explorer.Close();
        else
            Explorer.Activate();
    }

    private void OnActivateOutput(object? sender, RoutedEventArgs e) => Output.Activate();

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
