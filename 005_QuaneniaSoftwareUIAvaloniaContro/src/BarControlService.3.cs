using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using Avalonia;
using Avalonia.Input;
using Avalonia.Layout;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class BarControlService {

    /// <summary>
    /// Sets whether the object is in a ribbon Quick Access Toolbar.
    /// </summary>
    /// <param name="b">The object being coerced.</param>
    /// <param name="value">if set to <c>true</c> [value].</param>
    internal static void SetIsInRibbonQuickAccessToolBar(AvaloniaObject b, bool value) {
        b.SetValue(IsInRibbonQuickAccessToolBarProperty, value);
    }

    /// <summary>
    /// Sets the value of the PanelSpacingSuggestion attached property for a visual.
    /// </summary>
    /// <param name="obj">The visual to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetPanelSpacingSuggestion(AvaloniaObject obj, PanelSpacingSuggestion value) {
        obj.SetValue(PanelSpacingSuggestionProperty, value);
    }

    /// <summary>
    /// Sets the value of the ItemLayoutOrientation attached property for a visual.
    /// </summary>
    /// <param name="obj">The visual to which the attached property is written.</param>
    /// <param name="value">The value to set.</param>
    public static void SetItemLayoutOrientation(AvaloniaObject obj, Orientation value) {
        obj.SetValue(ItemLayoutOrientationProperty, value);
    }
}
