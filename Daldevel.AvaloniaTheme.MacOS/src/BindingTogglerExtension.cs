using System;
using System.Collections.Generic;
using System.Globalization;
using Avalonia.Data;
using Avalonia.Data.Converters;

namespace Daldevel.AvaloniaControls.MarkupExtensions;

/// <summary>
/// A binding that toggles from the value of <c>whenFalse</c> to the value of <c>whenTrue</c> while the condition
/// binding gives true. All three arguments are bindings (for example provided compiled or resource bindings).
/// </summary>
public class BindingTogglerExtension
{
    private readonly object _condition;
    private readonly object _whenFalse;
    private readonly object _whenTrue;

    public BindingTogglerExtension(object condition, object whenFalse, object whenTrue)
    {
        _condition = condition;
        _whenFalse = whenFalse;
        _whenTrue = whenTrue;
    }

    public IBinding ProvideValue(IServiceProvider serviceProvider) => new MultiBinding
    {
        Bindings = { (IBinding)_condition, (IBinding)_whenFalse, (IBinding)_whenTrue },
        Converter = Toggle.Instance,
    };

    private sealed class Toggle : IMultiValueConverter
    {
        public static readonly Toggle Instance = new();

        public object Convert(IList<object> values, Type targetType, object parameter, CultureInfo culture) =>
            values[0] is true ? values[2] : values[1];
    }
}
