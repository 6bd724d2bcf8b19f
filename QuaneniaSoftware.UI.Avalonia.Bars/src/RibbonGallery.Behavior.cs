using System;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    public partial class RibbonGallery
    {
        #region Properties

        private DelegateCommand<object?>? scrollDownCommand;
        private DelegateCommand<object?>? scrollUpCommand;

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
        /// Gets or sets the number of columns that the gallery shows at most.
        /// </summary>
        public int MaxColumnCount { get => GetValue(MaxColumnCountProperty); set => SetValue(MaxColumnCountProperty, value); }

        /// <inheritdoc/>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            this.ExpandedElement = e.NameScope.Find<Control>("PART_ExpandedElement");
            this.MoreButton = e.NameScope.Find<RibbonGalleryMoreButton>("PART_MoreButton");

            // The More button opens the menu of the gallery
            if (this.MoreButton is { } moreButton)
                moreButton.ItemsSource = this.MenuItemsSource;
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
        /// Gets the command that scrolls the items in the ribbon down by one row.
        /// </summary>
        public ICommand ScrollDownCommand => this.scrollDownCommand ??= new DelegateCommand<object?>(
            _ => this.ScrollRows(1),
            _ => this.ItemsPanelRoot is RibbonGalleryPanel panel && panel.FirstRowIndex < panel.MaxFirstRowIndex);

        /// <summary>
        /// Gets the command that scrolls the items in the ribbon up by one row.
        /// </summary>
        public ICommand ScrollUpCommand => this.scrollUpCommand ??= new DelegateCommand<object?>(
            _ => this.ScrollRows(-1),
            _ => this.ItemsPanelRoot is RibbonGalleryPanel panel && panel.FirstRowIndex > 0);

        /// <summary>
        /// Scrolls the items in the ribbon by the specified number of rows.
        /// </summary>
        private void ScrollRows(int rowCount)
        {
            if (this.ItemsPanelRoot is RibbonGalleryPanel panel)
                panel.SetCurrentValue(RibbonGalleryPanel.FirstRowIndexProperty, Math.Max(0, panel.FirstRowIndex + rowCount));
        }

        /// <summary>
        /// Updates whether the scroll commands can execute, after the rows that its panel shows changed.
        /// </summary>
        internal void UpdateScrollCommands()
        {
            this.scrollDownCommand?.RaiseCanExecuteChanged();
            this.scrollUpCommand?.RaiseCanExecuteChanged();
        }

        #endregion
    }
}
