using Avalonia;
using Avalonia.Headless;

[assembly: AvaloniaTestApplication(typeof(Tests.TestAppBuilder))]

namespace Tests;

/// <summary>Configures the example's own App headless, so tests run through the program as it joins the parts.</summary>
public class TestAppBuilder
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<ExampleApp.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());
}
