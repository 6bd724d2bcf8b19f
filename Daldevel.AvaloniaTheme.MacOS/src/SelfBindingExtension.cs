using Avalonia;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;

namespace Daldevel.AvaloniaControls.MarkupExtensions;

/// <summary>A compiled binding to a property of the target control itself.</summary>
public class SelfBindingExtension : CompiledBindingExtension
{
    public SelfBindingExtension(AvaloniaProperty property)
        : base(new CompiledBindingPathBuilder()
            .Self()
            .Property(property, PropertyInfoAccessorFactory.CreateAvaloniaPropertyAccessor)
            .Build())
    {
    }
}
