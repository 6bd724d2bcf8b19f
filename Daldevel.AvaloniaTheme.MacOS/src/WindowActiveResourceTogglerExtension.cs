using System;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;

namespace Daldevel.AvaloniaControls.MarkupExtensions;

/// <summary>
/// A binding to the resource <c>activeKey</c> while the window that hosts the target is active, and to the
/// resource <c>inactiveKey</c> while it is not.
/// </summary>
public class WindowActiveResourceTogglerExtension
{
    private readonly string _activeKey;
    private readonly string _inactiveKey;

    public WindowActiveResourceTogglerExtension(string activeKey, string inactiveKey)
    {
        _activeKey = activeKey;
        _inactiveKey = inactiveKey;
    }

    public IBinding ProvideValue(IServiceProvider serviceProvider)
    {
        var windowIsActive = new Binding(nameof(Window.IsActive))
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(Window),
                Tree = TreeType.Visual,
            },
        };
        return new BindingTogglerExtension(
            windowIsActive,
            new DynamicResourceExtension(_inactiveKey).ProvideValue(serviceProvider),
            new DynamicResourceExtension(_activeKey).ProvideValue(serviceProvider)).ProvideValue(serviceProvider);
    }
}
