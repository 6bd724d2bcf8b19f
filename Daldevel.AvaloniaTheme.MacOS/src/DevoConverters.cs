using Avalonia.Data.Converters;

namespace Daldevel.AvaloniaControls.Converters;

public static class DevoConverters
{
    /// <summary>Converts an integer (such as a row index) to true when it is odd.</summary>
    public static IValueConverter IsOddConverter { get; } = new FuncValueConverter<int, bool>(value => value % 2 != 0);
}
