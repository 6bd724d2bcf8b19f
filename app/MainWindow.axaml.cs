/*
 * Builds the window's markup, then sets its welcome text from the screen resources.
 */
using Avalonia.Controls;

namespace ExampleApp;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        WelcomeText.Text = ScreenResources.Resources.GetString("Texts/Welcome.txt");
    }
}
