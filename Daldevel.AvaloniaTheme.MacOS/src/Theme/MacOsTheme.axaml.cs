using System;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Daldevel.AvaloniaTheme.MacOS;

/// <summary>
/// The macOS look for an Avalonia application: add it to <c>Application.Styles</c> in place of FluentTheme.
/// It brings the Fluent base it builds on (with the DataGrid's), the base themes of the controls it restyles,
/// and the theme itself.
/// </summary>
public partial class MacOsTheme : Styles
{
    public MacOsTheme(IServiceProvider serviceProvider = null)
    {
        AvaloniaXamlLoader.Load(serviceProvider, this);
    }
}
