namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System.Collections.Generic;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.VisualTree;
using global::Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public partial class RibbonMultiRowControlGroup {

	#region Properties

	/// <summary>
	/// Gets the layout mode of the ribbon that shows the group.
	/// </summary>
	public RibbonLayoutMode LayoutMode => GetValue(LayoutModeProperty);

	/// <summary>
	/// Gets how the panel lays out the items: side by side while the group is large or in the simplified layout; otherwise in three rows, or in
	/// two rows when every item is a row of controls (a <see cref="RibbonControlGroup"/>).
	/// </summary>
	internal RibbonGroupPanelLayoutMode PanelLayoutMode {
		get {
			if ((this.LayoutMode == RibbonLayoutMode.Simplified) || (this.VariantSize >= VariantSize.Large))
				return RibbonGroupPanelLayoutMode.Stacking;
			var items = this.GetRealizedContainers().Where(c => c.IsVisible).ToList();
			return ((items.Count > 0) && items.All(c => c is RibbonControlGroup)) ? RibbonGroupPanelLayoutMode.TwoRow : RibbonGroupPanelLayoutMode.ThreeRow;
		}
	}

	/// <summary>
	/// Gets or sets the brush of the separators between the items.
	/// </summary>
	public IBrush? SeparatorBrush { get => GetValue(SeparatorBrushProperty); set => SetValue(SeparatorBrushProperty, value); }

	/// <summary>
	/// Gets or sets the order in which the items are placed in the three-row layout, as indices of the items; the items it leaves out follow in
	/// their order.
	/// </summary>
	public ICollection<int>? ThreeRowItemSortOrder { get => GetValue(ThreeRowItemSortOrderProperty); set => SetValue(ThreeRowItemSortOrderProperty, value); }

	/// <summary>
	/// Gets or sets the variant size of the group, which its parent sets; the items take the same size.
	/// </summary>
	public VariantSize VariantSize { get => GetValue(VariantSizeProperty); set => SetValue(VariantSizeProperty, value); }

	#endregion

	#region Methods

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		BarsHelper.ClearCommonParentElementPropertyBindings(container, LayoutModeProperty);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		return ((templateSelector is not null) ? templateSelector.CreateItemsControlContainer(this, item!) : null) ?? base.CreateContainerForItemOverride(item, index, recycleKey);
	}

	/// <summary>
	/// Returns the variant size that an item takes: the largest size up to that of the group that it supports.
	/// </summary>
	private VariantSize GetItemVariantSize(Control item) => BarsHelper.GetSupportedVariantSize(item, this.VariantSize);

	/// <summary>
	/// Gives the items their variant sizes and invalidates the layout of the panel.
	/// </summary>
	internal void InvalidatePanelLayout() {
		this.TransferPropertyValueToItemsControlChildren<Control>(BarControlService.VariantSizeProperty, c => this.GetItemVariantSize(c));
		this.ItemsPanelRoot?.InvalidateMeasure();
		this.InvalidateMeasure();
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		recycleKey = (item is Control) ? null : DefaultRecycleKey;
		return item is not Control;
	}

	private void OnLayoutModePropertyChanged() => this.InvalidatePanelLayout();

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this, LayoutModeProperty);
		BarControlService.SetVariantSize(container, this.GetItemVariantSize(container));
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <inheritdoc/>
	protected override global::Avalonia.Size ArrangeOverride(global::Avalonia.Size finalSize) {
		var size = base.ArrangeOverride(finalSize);
		this.InvalidateVisual();
		return size;
	}

	/// <summary>
	/// Renders the control, then the separators that its items panel lays out.
	/// </summary>
	/// <param name="context">The drawing context.</param>
	public override void Render(DrawingContext context) {
		base.Render(context);
		this.RenderItemsPanel(context);
	}

	#endregion

}
