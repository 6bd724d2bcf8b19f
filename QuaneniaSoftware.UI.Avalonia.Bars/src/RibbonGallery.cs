using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.Extensions;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    /// <summary>
    /// Represents a list of items that can by used as a command selector.
    /// </summary>
    [PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
    [TemplatePart(Name = "PART_MoreButton", Type = typeof(RibbonGalleryMoreButton))]
    [TemplatePart(Name = "PART_ExpandedElement", Type = typeof(Control))]
    [TemplatePart(Name = "PART_CollapsedButton", Type = typeof(BarPopupButton))]
    public partial class RibbonGallery : BarMenuGalleryHostBase, IOrientedElement, IVariantSizeItem
    {
        /// <summary>
        /// Identifies the <c>CanAutoScrollToSelectedItem</c> property.
        /// </summary>
        public static readonly StyledProperty<bool> CanAutoScrollToSelectedItemProperty =
            AvaloniaProperty.Register<RibbonGallery, bool>(
                "CanAutoScrollToSelectedItem");

        /// <summary>
        /// Identifies the <c>CollapsedButtonToolTip</c> property.
        /// </summary>
        public static readonly StyledProperty<object?> CollapsedButtonToolTipProperty =
            AvaloniaProperty.Register<RibbonGallery, object?>(
                "CollapsedButtonToolTip");

        /// <summary>
        /// Identifies the <c>IsScrolling</c> property.
        /// </summary>
        public static readonly StyledProperty<bool> IsScrollingProperty =
            AvaloniaProperty.Register<RibbonGallery, bool>(
                "IsScrolling");

        /// <summary>
        /// Identifies the <c>KeyTipText</c> property.
        /// </summary>
        public static readonly StyledProperty<string> KeyTipTextProperty =
            AvaloniaProperty.Register<RibbonGallery, string>(
                "KeyTipText", string.Empty, validate: KeyTipService.ValidateKeyTipTextPropertyValue, coerce: CoerceKeyTipTextPropertyValue);

        /// <summary>
        /// Identifies the <c>LayoutMode</c> property.
        /// </summary>
        public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty =
            Ribbon.LayoutModeProperty.AddOwner<RibbonGallery>();

        /// <summary>
        /// Identifies the <c>MaxColumnCount</c> property.
        /// </summary>
        public static readonly StyledProperty<int> MaxColumnCountProperty =
            AvaloniaProperty.Register<RibbonGallery, int>(
                "MaxColumnCount", 15, validate: Int32Extensions.IsPositive);

        /// <summary>
        /// Identifies the <c>MaxItemsPresenterHeight</c> property.
        /// </summary>
        public static readonly StyledProperty<double> MaxItemsPresenterHeightProperty =
            AvaloniaProperty.Register<RibbonGallery, double>(
                "MaxItemsPresenterHeight", double.PositiveInfinity);

        /// <summary>
        /// Identifies the <c>MinLargeColumnCount</c> property.
        /// </summary>
        public static readonly StyledProperty<int> MinLargeColumnCountProperty =
            AvaloniaProperty.Register<RibbonGallery, int>(
                "MinLargeColumnCount", 5, validate: Int32Extensions.IsPositive);

        /// <summary>
        /// Identifies the <c>MinMediumColumnCount</c> property.
        /// </summary>
        public static readonly StyledProperty<int> MinMediumColumnCountProperty =
            AvaloniaProperty.Register<RibbonGallery, int>(
                "MinMediumColumnCount", 3, validate: Int32Extensions.IsPositive);

        /// <summary>
        /// Identifies the <c>ToolBarItemCollapseBehavior</c> property.
        /// </summary>
        public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty = BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<RibbonGallery>();

        /// <summary>
        /// Identifies the <c>ToolBarItemVariantBehavior</c> property.
        /// </summary>
        public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty = BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<RibbonGallery>();

        /// <summary>
        /// Identifies the <c>VariantSize</c> property.
        /// </summary>
        public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<RibbonGallery>(new StyledPropertyMetadata<VariantSize>(VariantSize.Large));

        /// <summary>
        /// Initializes the <see cref="RibbonGallery"/> class.
        /// </summary>
        static RibbonGallery()
        {
            LabelProperty.Changed.AddClassHandler<RibbonGallery>((e, x) => e.OnLabelPropertyChanged(x));
            LayoutModeProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.OnLayoutModePropertyChanged());
            MaxColumnCountProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.HandleColumnCountPropertyChanged());
            MinLargeColumnCountProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.HandleColumnCountPropertyChanged());
            MinMediumColumnCountProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.HandleColumnCountPropertyChanged());
            VariantSizeProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.HandleVariantSizePropertyChanged(e));
            BarControlService.IsInRibbonQuickAccessToolBarProperty.Changed.AddClassHandler<RibbonGallery>((x, e) => x.HandleManagedInQuickAccessToolBarPropertyChanged());
            IsVisibleProperty.OverrideMetadata<RibbonGallery>(new StyledPropertyMetadata<bool>(coerce: (b, c) => ((RibbonGallery)b).VariantSize != VariantSize.Collapsed && c));
        }

        /// <summary>
        /// Called when the associated <see cref="StyledProperty{TValue}"/> value is about to be changed.
        /// </summary>
        /// <param name="obj">The object whose property value is being coerced.</param>
        /// <param name="value">The new value.</param>
        /// <returns>
        /// The coerced value.
        /// </returns>
        private static string CoerceKeyTipTextPropertyValue(AvaloniaObject obj, string value)
        {
            if (KeyTipService.TryCoerceKeyTipTextPropertyValue(obj, value, false, out string? newValue))
                return newValue!;

            return value;
        }

        /// <summary>
        /// Gets the orientation of the element.
        /// </summary>
        /// <returns>
        /// The orientation of the element.
        /// </returns>
        Orientation IOrientedElement.Orientation => Orientation.Vertical;
    }
}
