using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a tab item to use with a <see cref="TaskTabControl"/>.
/// </summary>
public partial class TaskTabItem : TabItem
{
    /// <summary>
    /// Identifies the <see cref="Key"/> dependency property.
    /// </summary>
    public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<TaskTabItem>();

    /// <summary>
    /// Identifies the <see cref="KeyTipText"/> attached property.
    /// </summary>
    public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<TaskTabItem>();

    /// <summary>
    /// Identifies the <see cref="Label"/> attached property.
    /// </summary>
    public new static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<TaskTabItem>(new StyledPropertyMetadata<string?>(coerce: (obj, coerce) => Label_Coerce(obj, coerce)));

    /// <summary>
    /// Identifies the <see cref="LargeIcon"/> dependency property.
    /// </summary>
    public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<TaskTabItem>();

    /// <summary>
    /// Initializes static members of the <see cref="TaskTabItem"/> class.
    /// </summary>
    static TaskTabItem()
    {
        // Bind Events
        KeyTipService.KeyTipInvokedEvent.AddClassHandler<TaskTabItem>((s, e) => ((TaskTabItem?)s)?.OnKeyTipInvoked(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
        KeyTipService.KeyTipOpeningEvent.AddClassHandler<TaskTabItem>((s, e) => ((TaskTabItem?)s)?.OnKeyTipOpening(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
    }

    /// <summary>
    /// Coerces the Label property value.
    /// </summary>
    private static string? Label_Coerce(AvaloniaObject obj, string? value)
    {
        // If the value is empty, check for a string shortcut value
        if (string.IsNullOrEmpty(value))
        {
            var header = (obj as TaskTabItem)?.Header as string; // string shortcut
            
            // Use the default label if no string header is set
            if (header is null)
                header = BarControlService.CoerceLabelPropertyValue(obj, value);

            // If there's a string shortcut, use it
            if (!string.IsNullOrEmpty(header))
                return header;
        }

        return value;
    }
}
