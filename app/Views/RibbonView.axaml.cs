using System.Collections.Generic;
using Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace ExampleApp.Views;

/// <summary>The example of the Bars (005): a ribbon with tabs, groups of buttons and toggle buttons; the status line shows what they did.</summary>
public partial class RibbonView : UserControl
{
    private int pasteCount;
    private int undoableCount;
    private readonly Dictionary<string, bool> toggleStates = new();

    public RibbonView()
    {
        PasteCommand = new DelegateCommand<object?>(_ => Report($"Pasted ({++pasteCount}).", undoable: true));
        CutCommand = new DelegateCommand<object?>(_ => Report("Cut.", undoable: true));
        CopyCommand = new DelegateCommand<object?>(_ => Report("Copied."));
        UndoCommand = new DelegateCommand<object?>(_ => Report($"Undone ({--undoableCount} left)."), _ => undoableCount > 0);
        RunCommand = new DelegateCommand<object?>(p => Report($"{p} clicked."));
        ToggleCommand = new DelegateCommand<object?>(p => Report($"{p} is {(toggleStates.TryGetValue($"{p}", out var isOn) && isOn ? "on" : "off")}."));
        LauncherCommand = new DelegateCommand<object?>(p => Report($"{p} options opened."));
        DataContext = this;
        InitializeComponent();
        // A toggle button flips IsChecked before its command runs; the command reports the new state
        MainRibbon.AddHandler(BarToggleButton.IsCheckedChangedEvent, (s, e) =>
        {
            if (e.Source is BarToggleButton toggle)
                toggleStates[$"{toggle.CommandParameter}"] = toggle.IsChecked;
        });
    }

    public DelegateCommand<object?> PasteCommand { get; }
    public DelegateCommand<object?> CutCommand { get; }
    public DelegateCommand<object?> CopyCommand { get; }
    public DelegateCommand<object?> UndoCommand { get; }
    public DelegateCommand<object?> RunCommand { get; }
    public DelegateCommand<object?> ToggleCommand { get; }
    public DelegateCommand<object?> LauncherCommand { get; }

    private void Report(string text, bool undoable = false)
    {
        if (undoable)
            undoableCount++;
        UndoCommand.RaiseCanExecuteChanged();
        StatusText.Text = "Ribbon: " + text;
    }
}
