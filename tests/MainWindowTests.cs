/*
 * Checks that the main window shows the welcome text read from the embedded resources.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Xunit;

namespace Tests;

public class MainWindowTests
{
    [AvaloniaFact]
    public void MainWindowShowsTheEmbeddedWelcomeText()
    {
        var window = new ExampleApp.MainWindow();
        window.Show();
        Assert.Equal(ScreenResources.Resources.GetString("Texts/Welcome.txt"), window.FindControl<TextBlock>("WelcomeText")!.Text);
    }
}
