using System;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Themes;

namespace ExampleApp.Views;

/// <summary>The basic controls of the Fundamentals (003), and the appearance kinds of the theme definition.</summary>
public partial class FundamentalsControlsView : UserControl
{
    public FundamentalsControlsView()
    {
        InitializeComponent();
        BadgeKindBox.ItemsSource = Enum.GetValues<BadgeAppearanceKind>();
        CardKindBox.ItemsSource = Enum.GetValues<CardAppearanceKind>();
        SegmentedBarKindBox.ItemsSource = Enum.GetValues<SegmentedBarAppearanceKind>();
        SeverityBox.ItemsSource = Enum.GetValues<InfoBarSeverity>();
        BadgeKindBox.SelectedIndex = CardKindBox.SelectedIndex = SegmentedBarKindBox.SelectedIndex = SeverityBox.SelectedIndex = 0;
    }

    /// <summary>Gives the app's <see cref="ModernTheme"/> the chosen definition; the samples are attached again to take the new control themes.</summary>
    private void OnAppearanceKindChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (Application.Current?.Styles.OfType<ModernTheme>().FirstOrDefault() is not { } theme
            || BadgeKindBox.SelectedItem is not BadgeAppearanceKind badge || CardKindBox.SelectedItem is not CardAppearanceKind card
            || SegmentedBarKindBox.SelectedItem is not SegmentedBarAppearanceKind segmentedBar)
            return;
        theme.Definition = new ThemeDefinition { BadgeAppearanceKind = badge, CardAppearanceKind = card, SegmentedBarAppearanceKind = segmentedBar };
        var samples = SamplesHost.Content;
        SamplesHost.Content = null;
        SamplesHost.Content = samples;
    }

    /// <summary>Shows what a control reported; events raised while the view loads find no text yet.</summary>
    private void Report(string text)
    {
        if (ControlsResultText != null)
            ControlsResultText.Text = text;
    }

    private void OnSeverityChanged(object? sender, SelectionChangedEventArgs e)
    {
        if (SeverityBox.SelectedItem is InfoBarSeverity severity)
            SampleInfoBar.Severity = severity;
    }

    private void OnInfoBarClosing(object? sender, CancelEventArgs e)
    {
        e.Cancel = KeepOpenBox.IsChecked == true;
        Report(e.Cancel ? "Info bar: closing was cancelled." : "Info bar: closing.");
    }

    private void OnInfoBarClosed(object? sender, EventArgs e) => Report("Info bar: closed.");

    private void OnInfoBarActionClick(object? sender, RoutedEventArgs e) => Report("Info bar: install was clicked.");

    private void OnReopenClick(object? sender, RoutedEventArgs e) => SampleInfoBar.IsOpen = true;

    private void OnSegmentSelectionChanged(object? sender, SelectionChangedEventArgs e)
        => Report($"Segmented bar: {((SegmentedBar)sender!).SelectedItem} is selected.");

    private void OnSettingsCardClick(object? sender, RoutedEventArgs e)
    {
        // The Click of a button inside the card (its switch) bubbles up to the card as well.
        if (e.Source == sender)
            Report($"Settings card: {((SettingsCard)sender!).Header} was clicked.");
    }
}
