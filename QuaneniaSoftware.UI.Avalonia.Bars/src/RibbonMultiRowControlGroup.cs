/*
 * Registers the styled properties of a control group that arranges its items in multiple rows, and
 * connects their changes to layout work. LayoutMode is shared with Ribbon and VariantSize with
 * BarControlService, and VariantSize defaults to Large for this owner. Changing
 * ThreeRowItemSortOrder or VariantSize calls InvalidatePanelLayout, a LayoutMode change goes to
 * OnLayoutModePropertyChanged, and a SeparatorBrush change only triggers a redraw.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Layout;
using global::Avalonia.Media;

/// <summary>
/// Represents a multi-row group of controls within a ribbon group.
/// </summary>
[System.ComponentModel.ToolboxItem(false)]
public partial class RibbonMultiRowControlGroup : global::Avalonia.Controls.ItemsControl
{
    
    /// <summary>
    /// Identifies the <see cref="LayoutMode"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<RibbonLayoutMode> LayoutModeProperty;

    /// <summary>
    /// Identifies the <see cref="SeparatorBrush"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<IBrush?> SeparatorBrushProperty;

    /// <summary>
    /// Identifies the <see cref="ThreeRowItemSortOrder"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<ICollection<int>?> ThreeRowItemSortOrderProperty;
    
    /// <summary>
    /// Identifies the <see cref="VariantSize"/> property.
    /// </summary>
    public static readonly global::Avalonia.StyledProperty<VariantSize> VariantSizeProperty;

    /// <summary>
    /// All four fields are assigned before the class handlers below read their Changed observables;
    /// otherwise those registrations would read null fields.
    /// </summary>
    static RibbonMultiRowControlGroup()
    {
        // Null metadata adds this owner without overriding anything, so the Ribbon registration's
        // metadata applies.
        RibbonMultiRowControlGroup.LayoutModeProperty = Ribbon.LayoutModeProperty.AddOwner<RibbonMultiRowControlGroup>((StyledPropertyMetadata<RibbonLayoutMode>?)null);
        RibbonMultiRowControlGroup.SeparatorBrushProperty = global::Avalonia.AvaloniaProperty.Register<RibbonMultiRowControlGroup, global::Avalonia.Media.IBrush?>("SeparatorBrush", (global::Avalonia.Media.IBrush?)null, false, global::Avalonia.Data.BindingMode.OneWay, (global::System.Func<global::Avalonia.Media.IBrush?, bool>?)null, (global::System.Func<global::Avalonia.AvaloniaObject, global::Avalonia.Media.IBrush?, global::Avalonia.Media.IBrush?>?)null, false);
        // Defaults to null, with no validation or coercion, so any collection of ints, including
        // an empty one or one with duplicates, is accepted as set.
        RibbonMultiRowControlGroup.ThreeRowItemSortOrderProperty = global::Avalonia.AvaloniaProperty.Register<RibbonMultiRowControlGroup, global::System.Collections.Generic.ICollection<int>?>("ThreeRowItemSortOrder", (global::System.Collections.Generic.ICollection<int>?)null, false, global::Avalonia.Data.BindingMode.OneWay, (global::System.Func<global::System.Collections.Generic.ICollection<int>?, bool>?)null, (global::System.Func<global::Avalonia.AvaloniaObject, global::System.Collections.Generic.ICollection<int>?, global::System.Collections.Generic.ICollection<int>?>?)null, false);
        // Overrides the shared default to Large for this owner only.
        RibbonMultiRowControlGroup.VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<RibbonMultiRowControlGroup>(new StyledPropertyMetadata<VariantSize>((global::Avalonia.Data.Optional<VariantSize>)VariantSize.Large, global::Avalonia.Data.BindingMode.Default, (global::System.Func<global::Avalonia.AvaloniaObject, VariantSize, VariantSize>?)null, false));
        // A new separator brush invalidates the visual and causes a redraw.
        global::Avalonia.Visual.AffectsRender<RibbonMultiRowControlGroup>(new global::Avalonia.AvaloniaProperty[]
        {
            RibbonMultiRowControlGroup.SeparatorBrushProperty
        });
        RibbonMultiRowControlGroup.LayoutModeProperty.Changed.AddClassHandler<RibbonMultiRowControlGroup>(delegate (RibbonMultiRowControlGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.OnLayoutModePropertyChanged();
        });
        // Only assigning a different collection raises Changed and calls InvalidatePanelLayout;
        // adding to or removing from the same collection instance does not trigger a layout
        // update.
        RibbonMultiRowControlGroup.ThreeRowItemSortOrderProperty.Changed.AddClassHandler<RibbonMultiRowControlGroup>(delegate (RibbonMultiRowControlGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.InvalidatePanelLayout();
        });
        // Every variant size change invalidates the panel layout, so the rows are arranged again
        // for the new size.
        RibbonMultiRowControlGroup.VariantSizeProperty.Changed.AddClassHandler<RibbonMultiRowControlGroup>(delegate (RibbonMultiRowControlGroup x, global::Avalonia.AvaloniaPropertyChangedEventArgs e)
        {
            x.InvalidatePanelLayout();
        });
    }
}
