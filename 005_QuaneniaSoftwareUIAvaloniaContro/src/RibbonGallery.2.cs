using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    public partial class RibbonGallery
    {
        #region Properties

        /// <summary>
        /// Gets the element that shows the items in the ribbon, from which the menu of the gallery opens.
        /// </summary>
        internal Control? ExpandedElement { get; private set; }

        /// <summary>
        /// Gets the layout mode of the ribbon that shows the gallery.
        /// </summary>
        public RibbonLayoutMode LayoutMode => GetValue(LayoutModeProperty);

        /// <summary>
        /// Gets the button that opens the menu of the gallery.
        /// </summary>
        internal RibbonGalleryMoreButton? MoreButton { get; private set; }

        /// <summary>
        /// Gets or sets the variant size of the gallery, which its parent sets.
        /// </summary>
        public VariantSize VariantSize { get => GetValue(VariantSizeProperty); set => SetValue(VariantSizeProperty, value); }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the number of columns that the gallery shows in the ribbon at its variant size.
        /// </summary>
        /// <returns>The number of columns.</returns>
        internal int GetCurrentColumnCount() => (this.VariantSize == VariantSize.Large)
            ? Math.Max(this.MinLargeColumnCount, this.MaxColumnCount)
            : Math.Min(this.MinMediumColumnCount, this.MaxColumnCount);

        private void HandleColumnCountPropertyChanged() => this.ItemsPanelRoot?.InvalidateMeasure();

        private void HandleManagedInQuickAccessToolBarPropertyChanged() => this.CoerceValue(IsVisibleProperty);

        private void HandleVariantSizePropertyChanged(AvaloniaPropertyChangedEventArgs e)
        {
            this.CoerceValue(IsVisibleProperty);
            this.ItemsPanelRoot?.InvalidateMeasure();
        }

        /// <inheritdoc/>
        bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer? container, VariantSize variantSize)
        {
            if ((container is AvaloniaObject parent) && (Ribbon.GetLayoutMode(parent) == RibbonLayoutMode.Simplified))
                return BarControlService.IsToolBarVariantSizeSupportedByBehavior(this.ToolBarItemCollapseBehavior, this.ToolBarItemVariantBehavior, variantSize);
            return variantSize > VariantSize.Collapsed;
        }

        /// <summary>
        /// Gets the number of columns that the gallery shows at least while it is large.
        /// </summary>
        public int MinLargeColumnCount => GetValue(MinLargeColumnCountProperty);

        /// <summary>
        /// Gets the number of columns that the gallery shows at most while it is medium.
        /// </summary>
        public int MinMediumColumnCount => GetValue(MinMediumColumnCountProperty);

        /// <summary>
        /// Gets the number of columns that the gallery shows at most.
        /// </summary>
        public int MaxColumnCount => GetValue(MaxColumnCountProperty);

        /// <inheritdoc/>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            this.ExpandedElement = e.NameScope.Find<Control>("PART_ExpandedElement");
            this.MoreButton = e.NameScope.Find<RibbonGalleryMoreButton>("PART_MoreButton");
        }

        private void OnLabelPropertyChanged(AvaloniaPropertyChangedEventArgs e) => this.CoerceValue(KeyTipTextProperty);

        private void OnLayoutModePropertyChanged()
        {
            this.PseudoClasses.SetWorkaround(":layout-mode-classic", this.LayoutMode == RibbonLayoutMode.Classic);
            this.PseudoClasses.SetWorkaround(":layout-mode-simplified", this.LayoutMode == RibbonLayoutMode.Simplified);
            this.ItemsPanelRoot?.InvalidateMeasure();
        }

        /// <summary>
        /// Gets the collapse behavior of the gallery in the simplified layout.
        /// </summary>
        public ItemCollapseBehavior ToolBarItemCollapseBehavior => GetValue(ToolBarItemCollapseBehaviorProperty);

        /// <summary>
        /// Gets the variant behavior of the gallery in the simplified layout.
        /// </summary>
        public ItemVariantBehavior ToolBarItemVariantBehavior => GetValue(ToolBarItemVariantBehaviorProperty);

        /// <summary>
        /// Updates whether the gallery scrolls, after the rows that its panel shows changed.
        /// </summary>
        internal void UpdateScrollCommands()
            => this.SetCurrentValue(IsScrollingProperty, (this.ItemsPanelRoot as RibbonGalleryPanel)?.MaxFirstRowIndex > 0);

        #endregion
    }
}
