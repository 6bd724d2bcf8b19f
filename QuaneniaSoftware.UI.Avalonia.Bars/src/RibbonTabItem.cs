namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System;
using System.Collections.Generic;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Data;
using global::Avalonia.Layout;
using global::Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a tab of a <see cref="Ribbon"/>, whose items are the <see cref="RibbonGroup"/> controls shown while the tab is selected.
/// </summary>
/// <remarks>
/// The tab sets the variant sizes of its groups so that they fit its width (see <see cref="IVariantSizeItemContainer.ApplyVariantSizing"/>):
/// when the groups are too wide, they step down one group at a time, <see cref="VariantSize.Large"/> to <see cref="VariantSize.Medium"/>
/// to <see cref="VariantSize.Small"/> (passing over a size at which the group is no narrower), the largest and then the right-most group
/// first, and then collapse, the right-most group first; when room returns, the steps are undone in reverse order. In the simplified layout
/// the groups start at the largest size it supports, and a collapsed group goes to the menu of the overflow button.
/// </remarks>
[TemplatePart("PART_OverflowButton", typeof(RibbonTabItemOverflowButton))]
[PseudoClasses(":selected")]
public class RibbonTabItem : ItemsControl, IVariantSizeItemContainer, ISupportsCoerceKeyTipText, ISupportsCoerceLabel {

	private readonly Stack<(Control Item, VariantSize PreviousSize)> variantSizingSteps = new();
	private List<Control>? variantSizedItems;
	private RibbonLayoutMode variantSizedLayoutMode;

	/// <summary>Identifies the <see cref="ContextualTabGroup"/> property.</summary>
	public static readonly StyledProperty<RibbonContextualTabGroup?> ContextualTabGroupProperty =
		AvaloniaProperty.Register<RibbonTabItem, RibbonContextualTabGroup?>(nameof(ContextualTabGroup));

	/// <summary>Identifies the <see cref="ContextualTabGroupKey"/> property.</summary>
	public static readonly StyledProperty<string?> ContextualTabGroupKeyProperty =
		AvaloniaProperty.Register<RibbonTabItem, string?>(nameof(ContextualTabGroupKey));

	/// <summary>Identifies the <see cref="HeaderToolTip"/> property.</summary>
	public static readonly StyledProperty<object?> HeaderToolTipProperty =
		AvaloniaProperty.Register<RibbonTabItem, object?>(nameof(HeaderToolTip));

	/// <summary>Identifies the <c>IsFirstTabInContextualTabGroup</c> property.</summary>
	public static readonly StyledProperty<bool> IsFirstTabInContextualTabGroupProperty =
		AvaloniaProperty.Register<RibbonTabItem, bool>("IsFirstTabInContextualTabGroup");

	/// <summary>Identifies the <c>IsLastTabInContextualTabGroup</c> property.</summary>
	public static readonly StyledProperty<bool> IsLastTabInContextualTabGroupProperty =
		AvaloniaProperty.Register<RibbonTabItem, bool>("IsLastTabInContextualTabGroup");

	/// <summary>Identifies the <see cref="IsOverflowButtonVisible"/> property.</summary>
	public static readonly StyledProperty<bool> IsOverflowButtonVisibleProperty =
		AvaloniaProperty.Register<RibbonTabItem, bool>(nameof(IsOverflowButtonVisible));

	/// <summary>Identifies the <see cref="IsSelected"/> property.</summary>
	public static readonly StyledProperty<bool> IsSelectedProperty =
		SelectingItemsControl.IsSelectedProperty.AddOwner<RibbonTabItem>();

	/// <summary>Identifies the <see cref="Key"/> property.</summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<RibbonTabItem>();

	/// <summary>Identifies the <see cref="KeyTipText"/> property.</summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RibbonTabItem>();

	/// <summary>Identifies the <see cref="Label"/> property.</summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<RibbonTabItem>();

	/// <summary>Identifies the <see cref="LayoutMode"/> property.</summary>
	public static readonly StyledProperty<RibbonLayoutMode> LayoutModeProperty = Ribbon.LayoutModeProperty.AddOwner<RibbonTabItem>();

	/// <summary>Identifies the <see cref="Title"/> property.</summary>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<RibbonTabItem>();

	static RibbonTabItem() {
		IsVisibleProperty.OverrideMetadata<RibbonTabItem>(new StyledPropertyMetadata<bool>(true, BindingMode.Default, (obj, value) => ((RibbonTabItem)obj).ContextualTabGroup is { IsVisible: false } ? false : value));
		IsSelectedProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.PseudoClasses.SetWorkaround(":selected", x.IsSelected));
		ContextualTabGroupProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.CoerceValue(IsVisibleProperty));
		IsVisibleProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => (BarControlService.GetRootBarControl(x) as Ribbon)?.NotifyTabItemIsVisibleChanged(x));
		LayoutModeProperty.Changed.AddClassHandler<RibbonTabItem>((x, e) => x.InvalidateItemsHostPanelLayout());
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonTabItem"/> class.
	/// </summary>
	public RibbonTabItem() {
		this.CoerceValue(KeyProperty);
	}

	#region Properties

	/// <summary>
	/// Gets the contextual tab group that the tab belongs to, resolved by the ribbon from <see cref="ContextualTabGroupKey"/>.
	/// </summary>
	public RibbonContextualTabGroup? ContextualTabGroup {
		get => this.GetValue(ContextualTabGroupProperty);
		internal set => this.SetValue(ContextualTabGroupProperty, value);
	}

	/// <summary>
	/// Gets or sets the key of the <see cref="RibbonContextualTabGroup"/> that the tab belongs to, or <see langword="null"/> for a regular tab.
	/// </summary>
	public string? ContextualTabGroupKey {
		get => this.GetValue(ContextualTabGroupKeyProperty);
		set => this.SetValue(ContextualTabGroupKeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the tooltip of the tab header.
	/// </summary>
	public object? HeaderToolTip {
		get => this.GetValue(HeaderToolTipProperty);
		set => this.SetValue(HeaderToolTipProperty, value);
	}

	/// <summary>
	/// Gets whether the overflow button of the tab is shown.
	/// </summary>
	public bool IsOverflowButtonVisible {
		get => this.GetValue(IsOverflowButtonVisibleProperty);
		internal set => this.SetValue(IsOverflowButtonVisibleProperty, value);
	}

	/// <summary>
	/// Gets or sets whether the tab is selected.
	/// </summary>
	public bool IsSelected {
		get => this.GetValue(IsSelectedProperty);
		set => this.SetValue(IsSelectedProperty, value);
	}

	/// <summary>
	/// Gets or sets the key that identifies the tab.
	/// </summary>
	public string? Key {
		get => this.GetValue(KeyProperty);
		set => this.SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the key tip text of the tab header.
	/// </summary>
	public string? KeyTipText {
		get => this.GetValue(KeyTipTextProperty);
		set => this.SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the label shown on the tab header.
	/// </summary>
	public string? Label {
		get => this.GetValue(LabelProperty);
		set => this.SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets the layout mode of the ribbon that shows the tab.
	/// </summary>
	public RibbonLayoutMode LayoutMode => this.GetValue(LayoutModeProperty);

	/// <summary>
	/// Gets the overflow button of the template.
	/// </summary>
	internal RibbonTabItemOverflowButton? OverflowButton { get; private set; }

	/// <summary>
	/// Gets or sets the title of the tab, used by screen tips.
	/// </summary>
	public string? Title {
		get => this.GetValue(TitleProperty);
		set => this.SetValue(TitleProperty, value);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Sets the variant sizes of the groups so that they fit the available width, measuring them.
	/// </summary>
	/// <param name="availableSize">The available size.</param>
	/// <returns>The desired size of the groups.</returns>
	Size IVariantSizeItemContainer.ApplyVariantSizing(Size availableSize) {
		var items = this.ItemsPanelRoot?.Children.Where(c => c.IsVisible || IsOverflowed(c)).ToList() ?? new List<Control>();
		var measureSize = new Size(double.PositiveInfinity, availableSize.Height);

		// Start over from the largest sizes when the groups or the layout mode changed
		if ((this.variantSizedItems is null) || !this.variantSizedItems.SequenceEqual(items) || (this.variantSizedLayoutMode != this.LayoutMode))
			this.ResetVariantSizing();
		this.variantSizedItems = items;
		this.variantSizedLayoutMode = this.LayoutMode;

		// Groups take the largest size that the layout mode supports
		foreach (var item in items) {
			if ((item is IVariantSizeItem variantSizeItem) && !variantSizeItem.IsVariantSizeSupported(this, BarControlService.GetVariantSize(item))
				&& this.GetSmallerSupportedSizes(item).Select(size => (VariantSize?)size).FirstOrDefault() is { } supportedSize) {
				this.variantSizingSteps.Push((item, BarControlService.GetVariantSize(item)));
				SetVariantSize(item, supportedSize, measureSize);
			}
			else
				item.Measure(measureSize);
		}
		var width = GetTotalWidth(items);

		// Undo the last steps while their groups fit again, up to the sizes that the layout mode supports
		while ((width < availableSize.Width) && (this.variantSizingSteps.Count > 0)) {
			var (item, previousSize) = this.variantSizingSteps.Peek();
			if (!((IVariantSizeItem)item).IsVariantSizeSupported(this, previousSize))
				break;
			var currentSize = BarControlService.GetVariantSize(item);
			SetVariantSize(item, previousSize, measureSize);
			var newWidth = GetTotalWidth(items);
			if (newWidth > availableSize.Width) {
				SetVariantSize(item, currentSize, measureSize);
				break;
			}

			this.variantSizingSteps.Pop();
			width = newWidth;
		}

		// Step groups down until they fit: first to smaller sizes at which they stay shown, then collapsing them
		foreach (var collapse in new[] { false, true }) {
			var exhaustedItems = new HashSet<Control>();
			while ((width > availableSize.Width) && (this.GetNextItemToReduce(items, exhaustedItems, collapse) is { } next)) {
				if (this.TryReduce(next, measureSize, collapse))
					width = GetTotalWidth(items);
				else
					exhaustedItems.Add(next);
			}
		}

		// Groups that the simplified layout has no room for go to the menu of the overflow button
		this.IsOverflowButtonVisible = items.Any(IsOverflowed);
		return new Size(width, items.Count > 0 ? items.Max(c => c.DesiredSize.Height) : 0);
	}

	/// <summary>
	/// Returns whether a group is hidden in the menu of the overflow button: in the simplified layout, a group collapses into that menu.
	/// </summary>
	/// <param name="item">The group.</param>
	/// <returns><see langword="true"/> if the group is in the overflow menu; otherwise, <see langword="false"/>.</returns>
	internal static bool IsOverflowed(Control item) => item is RibbonGroup { LayoutMode: RibbonLayoutMode.Simplified, VariantSize: VariantSize.Collapsed };

	/// <summary>
	/// Returns the group to step down next: of the groups that can step down to a smaller shown size, the one with the largest size, the
	/// right-most one among equals; of those that can collapse, the right-most one.
	/// </summary>
	private Control? GetNextItemToReduce(IList<Control> items, ISet<Control> exhaustedItems, bool collapse) {
		Control? result = null;
		var resultSize = VariantSize.Collapsed;
		foreach (var item in items) {
			var currentSize = BarControlService.GetVariantSize(item);
			if ((item is IVariantSizeItem) && !exhaustedItems.Contains(item) && (collapse || (result is null) || (currentSize >= resultSize))
				&& (this.GetSmallerSupportedSizes(item, collapse).Any())) {
				result = item;
				resultSize = currentSize;
			}
		}

		return result;
	}

	/// <summary>
	/// Returns the sizes smaller than its current one that a group supports, from the largest: the collapsed size alone, or the shown ones.
	/// </summary>
	private IEnumerable<VariantSize> GetSmallerSupportedSizes(Control item, bool collapse)
		=> this.GetSmallerSupportedSizes(item).Where(size => (size == VariantSize.Collapsed) == collapse);

	private IEnumerable<VariantSize> GetSmallerSupportedSizes(Control item) {
		for (var size = BarControlService.GetVariantSize(item) - 1; size >= VariantSize.Collapsed; size--) {
			if (((IVariantSizeItem)item).IsVariantSizeSupported(this, size))
				yield return size;
		}
	}

	/// <summary>
	/// Steps a group down to the largest smaller size (shown, or collapsed) at which it is narrower, and records the step so that it can be undone.
	/// </summary>
	/// <returns><see langword="true"/> if the group stepped down; <see langword="false"/> if no smaller size makes it narrower.</returns>
	private bool TryReduce(Control item, Size measureSize, bool collapse) {
		var currentSize = BarControlService.GetVariantSize(item);
		var currentWidth = item.DesiredSize.Width;
		foreach (var size in this.GetSmallerSupportedSizes(item, collapse).ToList()) {
			SetVariantSize(item, size, measureSize);
			if (item.DesiredSize.Width < currentWidth) {
				this.variantSizingSteps.Push((item, currentSize));
				return true;
			}
		}

		SetVariantSize(item, currentSize, measureSize);
		return false;
	}

	private static double GetTotalWidth(IList<Control> items) => items.Sum(c => c.DesiredSize.Width);

	/// <summary>
	/// Invalidates the layout of the panel that hosts the groups.
	/// </summary>
	internal void InvalidateItemsHostPanelLayout() => this.ItemsPanelRoot?.InvalidateMeasure();

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		BarsHelper.ClearCommonParentElementPropertyBindings(container, Ribbon.LayoutModeProperty);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		return ((templateSelector is not null) ? templateSelector.CreateItemsControlContainer(this, item!) : null) ?? new RibbonGroup();
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		recycleKey = (item is Control) ? null : DefaultRecycleKey;
		return item is not Control;
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		this.OverflowButton = e.NameScope.Find<RibbonTabItemOverflowButton>("PART_OverflowButton");
		this.OverflowButton?.BindToCommonPropertiesFromParentElement(this);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new RibbonTabItemAutomationPeer(this);

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this, Ribbon.LayoutModeProperty);
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Undoes all the steps of the variant sizing, so that the groups take their largest sizes again.
	/// </summary>
	private void ResetVariantSizing() {
		while (this.variantSizingSteps.Count > 0) {
			var (item, previousSize) = this.variantSizingSteps.Pop();
			BarControlService.SetVariantSize(item, previousSize);
		}
	}

	private static void SetVariantSize(Control item, VariantSize size, Size measureSize) {
		if (item is IVariantSizeItem variantSizeItem)
			variantSizeItem.VariantSize = size;
		else
			BarControlService.SetVariantSize(item, size);

		// The items of the group changed sizes deep within it, so the whole group is measured again now
		foreach (var visual in item.GetSelfAndVisualDescendants())
			(visual as Layoutable)?.InvalidateMeasure();
		item.Measure(measureSize);
	}

	/// <inheritdoc/>
	public override string ToString() => this.GetType().FullName + "[Label='" + this.Label + "']";

	#endregion

}
