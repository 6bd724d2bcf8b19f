/*
 * Builds the Avalonia app with platform detection and trace logging, then runs it under a classic
 * desktop lifetime.
 */
using Avalonia;

namespace ExampleApp;

internal static class Program
{
    [System.STAThread]
    public static void Main(string[] args) =>
        BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UsePlatformDetect().LogToTrace();
}
