using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
    public partial class RibbonControlGroup
    {
        private Panel? externalHeaderHostPanel;

        #region Properties

        /// <summary>
        /// Gets or sets whether the items are arranged in columns of three while the group is large.
        /// </summary>
        public bool CanArrangeVertically { get => GetValue(CanArrangeVerticallyProperty); set => SetValue(CanArrangeVerticallyProperty, value); }

        /// <summary>
        /// Gets or sets the horizontal alignment of the items within their column when they are arranged vertically.
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment { get => GetValue(HorizontalContentAlignmentProperty); set => SetValue(HorizontalContentAlignmentProperty, value); }

        /// <summary>
        /// Gets whether the layout mode is being changed, while the variant sizes of the items follow it.
        /// </summary>
        internal bool IsChangingLayoutMode { get; private set; }

        /// <summary>
        /// Gets whether the group may take the remaining room of its row: when one of its items may.
        /// </summary>
        public bool IsStarSizingAllowed => this.GetRealizedContainers().OfType<ISupportsStarSizing>().Any(c => c.IsStarSizingAllowed);

        /// <summary>
        /// Gets or sets which variant sizes the items may take.
        /// </summary>
        public ItemVariantBehavior ItemVariantBehavior { get => GetValue(ItemVariantBehaviorProperty); set => SetValue(ItemVariantBehaviorProperty, value); }

        /// <summary>
        /// Gets the variant size of the items: the largest size up to that of the group that <see cref="ItemVariantBehavior"/> allows.
        /// </summary>
        public VariantSize ItemVariantSize { get => GetValue(ItemVariantSizeProperty); private set => SetValue(ItemVariantSizeProperty, value); }

        /// <summary>
        /// Gets the layout mode of the ribbon that shows the group.
        /// </summary>
        public RibbonLayoutMode LayoutMode => GetValue(LayoutModeProperty);

        /// <summary>
        /// Gets or sets the orientation of the items: a row, or columns of three.
        /// </summary>
        public Orientation Orientation { get => GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }

        /// <summary>
        /// Gets or sets when a separator is drawn between the group and its neighbours.
        /// </summary>
        public RibbonControlGroupSeparatorMode SeparatorMode { get => GetValue(SeparatorModeProperty); set => SetValue(SeparatorModeProperty, value); }

        /// <summary>
        /// Gets or sets the variant size of the group, which its parent sets.
        /// </summary>
        public VariantSize VariantSize { get => GetValue(VariantSizeProperty); set => SetValue(VariantSizeProperty, value); }

        #endregion

        #region Methods

        /// <inheritdoc/>
        protected override void ClearContainerForItemOverride(Control container)
        {
            BarsHelper.ClearCommonParentElementPropertyBindings(container, LayoutModeProperty);
            if (ExternalHeaderPresenter.GetExternalHeaderPresenter(container) is { } headerPresenter)
            {
                this.externalHeaderHostPanel?.Children.Remove(headerPresenter);
                container.ClearValue(ExternalHeaderPresenter.ExternalHeaderPresenterProperty);
            }

            base.ClearContainerForItemOverride(container);
        }

        /// <inheritdoc/>
        protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
        {
            var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
            return ((templateSelector is not null) ? templateSelector.CreateItemsControlContainer(this, item!) : null) ?? base.CreateContainerForItemOverride(item, index, recycleKey);
        }

        /// <summary>
        /// Returns the variant size that an item takes: the largest size up to <see cref="ItemVariantSize"/> that it supports.
        /// </summary>
        private VariantSize GetItemVariantSize(Control item) => BarsHelper.GetSupportedVariantSize(item, this.ItemVariantSize);

        /// <summary>
        /// Gives the items the <see cref="ItemVariantSize"/>.
        /// </summary>
        private void HandleItemVariantSizePropertyChanged()
        {
            this.TransferPropertyValueToItemsControlChildren<Control>(BarControlService.VariantSizeProperty, c => this.GetItemVariantSize(c));
            this.InvalidateItemsHostPanelLayout();
        }

        /// <summary>
        /// Invalidates the layout of the panel that hosts the items.
        /// </summary>
        internal void InvalidateItemsHostPanelLayout()
        {
            this.ItemsPanelRoot?.InvalidateMeasure();
            this.InvalidateMeasure();
        }

        /// <summary>
        /// Gets whether the items are laid out in a row or in columns, for the panels of the group.
        /// </summary>
        Orientation IOrientedElement.Orientation => this.Orientation;

        /// <inheritdoc/>
        protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
        {
            recycleKey = (item is Control) ? null : DefaultRecycleKey;
            return item is not Control;
        }

        /// <inheritdoc/>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            this.externalHeaderHostPanel = e.NameScope.Find<Panel>("PART_ExternalHeaderHostPanel");
        }

        private void OnLayoutModePropertyChanged()
        {
            this.IsChangingLayoutMode = true;
            try
            {
                this.PushVariantSize();
            }
            finally
            {
                this.IsChangingLayoutMode = false;
            }
        }

        /// <inheritdoc/>
        protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
        {
            BarsHelper.BindToCommonPropertiesFromParentElement(container, this, LayoutModeProperty);
            BarControlService.SetVariantSize(container, this.GetItemVariantSize(container));

            // Items with an external header get a presenter for it in the header host panel
            if (BarControlService.GetHasExternalHeader(container) && (this.externalHeaderHostPanel is { } hostPanel)
                && (ExternalHeaderPresenter.GetExternalHeaderPresenter(container) is null))
            {
                var headerPresenter = new ExternalHeaderPresenter(container);
                ExternalHeaderPresenter.SetExternalHeaderPresenter(container, headerPresenter);
                hostPanel.Children.Add(headerPresenter);
            }

            base.PrepareContainerForItemOverride(container, item, index);
        }

        /// <summary>
        /// Works out the <see cref="ItemVariantSize"/> from the <see cref="VariantSize"/> and the <see cref="ItemVariantBehavior"/>, and the
        /// orientation when the items may be arranged vertically.
        /// </summary>
        private void PushVariantSize()
        {
            var size = this.VariantSize;
            while ((size > VariantSize.Small) && !BarControlService.IsVariantSizeSupportedByBehavior(ItemCollapseBehavior.Never, this.ItemVariantBehavior, size))
                size--;
            if (!BarControlService.IsVariantSizeSupportedByBehavior(ItemCollapseBehavior.Never, this.ItemVariantBehavior, size))
                for (size = this.VariantSize; (size < VariantSize.Large) && !BarControlService.IsVariantSizeSupportedByBehavior(ItemCollapseBehavior.Never, this.ItemVariantBehavior, size); size++) ;

            if (this.CanArrangeVertically)
                this.SetCurrentValue(OrientationProperty, ((this.VariantSize == VariantSize.Large) && (this.LayoutMode == RibbonLayoutMode.Classic)) ? Orientation.Vertical : Orientation.Horizontal);

            if (this.ItemVariantSize == size)
                this.HandleItemVariantSizePropertyChanged();
            else
                this.ItemVariantSize = size;
        }

        #endregion
    }
}
