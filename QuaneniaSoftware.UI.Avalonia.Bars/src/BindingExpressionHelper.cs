using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Helps to evaluate binding values.
/// </summary>
internal class BindingExpressionHelper : StyledElement
{
    /// <summary>
    /// Identifies the Value dependency property.
    /// </summary>
    public static readonly StyledProperty<object?> ValueProperty =
        AvaloniaProperty.Register<BindingExpressionHelper, object?>("Value", defaultValue: default, defaultBindingMode: global::Avalonia.Data.BindingMode.OneWay);

    /// <summary>
    /// Gets the value of a <see cref="BindingExpressionHelper"/> associated with the specified binding.
    /// </summary>
    /// <typeparam name="T">The target value type.</typeparam>
    public T? GetBindingValue<T>(global::Avalonia.Data.IBinding binding, object? dataContext) where T : class
    {
        object? value;
        try
        {
            // Temporarily set the data context
            if (dataContext is not null)
                this.DataContext = dataContext;

            // Bind the value
            this.Bind(ValueProperty, binding);

            // Get the value
            value = GetValue(ValueProperty);
        }
        finally
        {
            // Clear the field value
            this.ClearValue(ValueProperty);
            if (dataContext is not null)
                this.ClearValue(DataContextProperty);
        }

        return value as T;
    }
}
