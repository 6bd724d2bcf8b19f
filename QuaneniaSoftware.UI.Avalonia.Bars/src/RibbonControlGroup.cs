/*
 * Declares the styled properties of a ribbon group that hosts other items, and routes their
 * changes to instance handlers in its static constructor. The properties feeding variant sizing
 * (CanArrangeVertically, ItemVariantBehavior and VariantSize) all trigger PushVariantSize.
 * ItemVariantSize and LayoutMode each go to their own handler. Orientation and SeparatorMode only
 * invalidate the items host panel layout. LayoutMode and VariantSize reuse the Ribbon and
 * BarControlService properties through AddOwner, so both names refer to one property.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    /// <summary>
    /// Represents a control within which other Ribbon controls can be hosted.
    /// </summary>
    [TemplatePart(Name = "PART_ExternalHeaderHostPanel", Type = typeof(Panel))]
    public partial class RibbonControlGroup : ItemsControl, IOrientedElement, ISupportsStarSizing
    {
        /// <summary>
        /// Identifies the <c>CanArrangeVertically</c> property.
        /// </summary>
        public static readonly StyledProperty<bool> CanArrangeVerticallyProperty =
            AvaloniaProperty.Register<RibbonControlGroup, bool>(
                "CanArrangeVertically", false);

        /// <summary>
        /// Identifies the <c>HorizontalContentAlignment</c> property.
        /// </summary>
        public static readonly StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty =
            AvaloniaProperty.Register<RibbonControlGroup, HorizontalAlignment>(
                "HorizontalContentAlignment", HorizontalAlignment.Left);

        /// <summary>
        /// Identifies the <c>ItemVariantBehavior</c> property.
        /// </summary>
        public static readonly StyledProperty<ItemVariantBehavior> ItemVariantBehaviorProperty =
            AvaloniaProperty.Register<RibbonControlGroup, ItemVariantBehavior>(
                "ItemVariantBehavior", ItemVariantBehavior.All);

        /// <summary>
        /// Identifies the <c>ItemVariantSize</c> property.
        /// </summary>
        public static readonly StyledProperty<VariantSize> ItemVariantSizeProperty =
            AvaloniaProperty.Register<RibbonControlGroup, VariantSize>(
                "ItemVariantSize", VariantSize.Small);

        /// <summary>
        /// Identifies the <c>LayoutMode</c> property.
        /// </summary>
        public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty =
            Ribbon.LayoutModeProperty.AddOwner<RibbonControlGroup>();

        /// <summary>
        /// Identifies the <c>Orientation</c> property.
        /// </summary>
        public static readonly StyledProperty<Orientation> OrientationProperty =
            AvaloniaProperty.Register<RibbonControlGroup, Orientation>(
                "Orientation", Orientation.Horizontal);

        /// <summary>
        /// Identifies the <c>SeparatorMode</c> property.
        /// </summary>
        public static readonly StyledProperty<RibbonControlGroupSeparatorMode> SeparatorModeProperty =
            AvaloniaProperty.Register<RibbonControlGroup, RibbonControlGroupSeparatorMode>(
                "SeparatorMode", RibbonControlGroupSeparatorMode.Default);

        /// <summary>
        /// Identifies the <c>VariantSize</c> property.
        /// </summary>
        public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<RibbonControlGroup>();

        /// <summary>
        /// Initializes the <see cref="RibbonControlGroup"/> class.
        /// </summary>
        static RibbonControlGroup()
        {
            // Class handlers are registered once, when the type is first used, and fire for any
            // RibbonControlGroup or derived instance whose value changes. The first lambda
            // argument is that instance.
            CanArrangeVerticallyProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.PushVariantSize());
            // ItemVariantBehavior shares the PushVariantSize path with CanArrangeVertically and
            // VariantSize, so a change to any of the three reapplies sizing from all of their
            // current values.
            ItemVariantBehaviorProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.PushVariantSize());
            // ItemVariantSize goes to a dedicated handler instead of PushVariantSize.
            ItemVariantSizeProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.HandleItemVariantSizePropertyChanged());
            // LayoutMode is the Ribbon property added as owner, so a change reaching this group
            // through that shared property also runs this handler.
            LayoutModeProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.OnLayoutModePropertyChanged());
            // Orientation and SeparatorMode take the layout path rather than the variant size
            // path, which only marks the host panel for a new measure and arrange.
            OrientationProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.InvalidateItemsHostPanelLayout());
            SeparatorModeProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.InvalidateItemsHostPanelLayout());
            // VariantSize is added as owner without new metadata, so its default comes from
            // BarControlService. RibbonGallery instead passes Large.
            VariantSizeProperty.Changed.AddClassHandler<RibbonControlGroup>((x, e) => x.PushVariantSize());
        }
    }
}
