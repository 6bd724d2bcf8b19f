using System;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Converters;
using Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides the display string for an input gesture.
/// </summary>
public class InputGestureDisplayStringProvider : IInputGestureDisplayStringProvider
{
    /// <summary>
    /// Caches KeyGestureConverter.
    /// </summary>
    private static PlatformKeyGestureConverter? converter;

    /// <summary>
    /// Returns a display string for the specified input gesture.
    /// </summary>
    public virtual string? GetDisplayString(object? source)
    {
        // Check for AvaloniaObject with InputGesture
        if (source is AvaloniaObject obj)
        {
            var gesture = BarControlService.GetInputGesture(obj);
            if (gesture is not null)
                return this.GetKeyGestureDisplayString(gesture);
        }

        return source switch
        {
            KeyBinding keyBinding => this.GetKeyGestureDisplayString(keyBinding.Gesture),
            KeyGesture keyGesture => this.GetKeyGestureDisplayString(keyGesture),
            MenuItem menuItem => this.GetKeyGestureDisplayString(menuItem.InputGesture),
            _ => null,
        };
    }

    /// <summary>
    /// Returns a display string for the specified key gesture.
    /// </summary>
    protected virtual string? GetKeyGestureDisplayString(KeyGesture? gesture) 
         => gesture is null ? null 
                            : (converter ??= new()).Convert(gesture, typeof(string), null!, CultureInfo.CurrentCulture) as string;
}
