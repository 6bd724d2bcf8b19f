namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.VisualTree;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Interactivity;
using global::Avalonia.Layout;
using global::Avalonia.Media;
using global::Avalonia.Threading;

public partial class RibbonGroup {

	private RibbonGroupCollapsedButton? collapsedButton;
	private Control? expandedControl;
	private Decorator? inlineContentHost;
	private Decorator? popupContentHost;

	/// <summary>
	/// Initializes a new instance of the <see cref="RibbonGroup"/> class.
	/// </summary>
	public RibbonGroup() {
		this.CoerceValue(KeyProperty);
		this.UpdatePseudoClasses();
	}

	#region Properties

	/// <summary>Gets or sets whether the group may collapse into a button when the tab lacks room.</summary>
	public bool CanAutoCollapse { get => GetValue(CanAutoCollapseProperty); set => SetValue(CanAutoCollapseProperty, value); }

	/// <summary>Gets or sets whether the group can be cloned to the quick access toolbar.</summary>
	public bool CanCloneToRibbonQuickAccessToolBar { get => GetValue(CanCloneToRibbonQuickAccessToolBarProperty); set => SetValue(CanCloneToRibbonQuickAccessToolBarProperty, value); }

	/// <summary>Gets or sets where the children of the group go when they overflow in the simplified layout.</summary>
	public RibbonGroupChildOverflowTarget ChildOverflowTarget { get => GetValue(ChildOverflowTargetProperty); set => SetValue(ChildOverflowTargetProperty, value); }

	/// <summary>Gets or sets the key tip text of the button of the collapsed group; by default "Z" followed by the key tip text of the label.</summary>
	public string CollapsedButtonKeyTipText { get => GetValue(CollapsedButtonKeyTipTextProperty); set => SetValue(CollapsedButtonKeyTipTextProperty, value); }

	/// <summary>Gets or sets the tooltip of the button of the collapsed group.</summary>
	public object CollapsedButtonToolTip { get => GetValue(CollapsedButtonToolTipProperty); set => SetValue(CollapsedButtonToolTipProperty, value); }

	/// <summary>Gets or sets how the label of the group is shown.</summary>
	public RibbonGroupLabelMode GroupLabelMode { get => GetValue(GroupLabelModeProperty); set => SetValue(GroupLabelModeProperty, value); }

	/// <summary>Gets or sets whether the group animates its changes.</summary>
	public bool IsAnimationEnabled { get => GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }

	/// <summary>Gets or sets whether the overflow button of the group is shown.</summary>
	public bool IsOverflowButtonVisible { get => GetValue(IsOverflowButtonVisibleProperty); set => SetValue(IsOverflowButtonVisibleProperty, value); }

	/// <summary>Gets or sets whether the popup of the collapsed group is open.</summary>
	public bool IsPopupOpen { get => GetValue(IsPopupOpenProperty); set => SetValue(IsPopupOpenProperty, value); }

	/// <summary>Gets or sets whether the popup of the collapsed group animates its content.</summary>
	public bool IsPopupPresenterAnimationEnabled { get => GetValue(IsPopupPresenterAnimationEnabledProperty); set => SetValue(IsPopupPresenterAnimationEnabledProperty, value); }

	/// <summary>Gets or sets the key that identifies the group.</summary>
	public string Key { get => GetValue(KeyProperty); set => SetValue(KeyProperty, value); }

	/// <summary>Gets or sets the label shown below the group.</summary>
	public string Label { get => GetValue(LabelProperty); set => SetValue(LabelProperty, value); }

	/// <summary>Gets or sets the large icon, shown on the button of the collapsed group.</summary>
	public object LargeIcon { get => GetValue(LargeIconProperty); set => SetValue(LargeIconProperty, value); }

	/// <summary>Gets the launcher button, when the <see cref="LauncherButtonContent"/> is or makes one.</summary>
	internal RibbonGroupLauncherButton LauncherButton { get => GetValue(LauncherButtonProperty); private set => SetValue(LauncherButtonProperty, value); }

	/// <summary>Gets or sets the content of the launcher button at the corner of the group: a <see cref="RibbonGroupLauncherButton"/>, or an item that the item container template selector makes one of.</summary>
	public object? LauncherButtonContent { get => GetValue(LauncherButtonContentProperty); set => SetValue(LauncherButtonContentProperty, value); }

	/// <summary>Gets the layout mode of the ribbon that shows the group.</summary>
	public RibbonLayoutMode LayoutMode => GetValue(LayoutModeProperty);

	/// <summary>Gets the orientation of the ribbon layout: vertical (groups of stacked items with separators) in the classic layout, horizontal in the simplified one.</summary>
	public Orientation LayoutOrientation => (this.LayoutMode == RibbonLayoutMode.Simplified) ? Orientation.Horizontal : Orientation.Vertical;

	/// <summary>Gets or sets the tooltip of the overflow button.</summary>
	public object? OverflowButtonToolTip { get => GetValue(OverflowButtonToolTipProperty); set => SetValue(OverflowButtonToolTipProperty, value); }

	/// <summary>Gets or sets the brush of the separators between the children.</summary>
	public IBrush? SeparatorBrush { get => GetValue(SeparatorBrushProperty); set => SetValue(SeparatorBrushProperty, value); }

	/// <summary>Gets or sets the small icon.</summary>
	public object SmallIcon { get => GetValue(SmallIconProperty); set => SetValue(SmallIconProperty, value); }

	/// <summary>Gets or sets the title, used by screen tips.</summary>
	public string Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

	/// <summary>Gets or sets the variant size of the group, which its tab sets so that the groups fit.</summary>
	public VariantSize VariantSize { get => GetValue(VariantSizeProperty); set => SetValue(VariantSizeProperty, value); }

	#endregion

	#region Methods

	/// <summary>
	/// Returns the variant size that a child takes in the group: the largest size that it supports up to that of the group, whose collapsed
	/// content shows in its popup at the large size.
	/// </summary>
	/// <param name="child">The child.</param>
	/// <returns>The variant size of the child.</returns>
	internal VariantSize GetChildVariantSize(Control child) => BarsHelper.GetSupportedVariantSize(child, this.VariantSize);

	/// <inheritdoc/>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer? container, VariantSize variantSize) {
		if (variantSize == VariantSize.Collapsed)
			return this.CanAutoCollapse;
		return (this.LayoutMode == RibbonLayoutMode.Classic) || (variantSize != VariantSize.Large);
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		BarsHelper.ClearCommonParentElementPropertyBindings(container, LayoutModeProperty);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		return ((templateSelector is not null) ? templateSelector.CreateItemsControlContainer(this, item!) : null) ?? new ContentPresenter();
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		recycleKey = (item is Control) ? null : DefaultRecycleKey;
		return item is not Control;
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Give the expanded content back to the inline host of the former template
		if ((this.expandedControl is { } oldExpandedControl) && (this.popupContentHost?.Child == oldExpandedControl))
			this.popupContentHost.Child = null;
		this.popupContentHost?.RemoveHandler(Button.ClickEvent, this.OnPopupContentClick);

		this.collapsedButton = e.NameScope.Find<RibbonGroupCollapsedButton>("PART_CollapsedButton");
		this.expandedControl = e.NameScope.Find<Control>("PART_ExpandedControl");
		this.inlineContentHost = e.NameScope.Find<Decorator>("PART_InlineContentHost");
		this.popupContentHost = e.NameScope.Find<Decorator>("PART_PopupContentHost");
		this.popupContentHost?.AddHandler(Button.ClickEvent, this.OnPopupContentClick, RoutingStrategies.Bubble, handledEventsToo: true);
		this.UpdateExpandedControlPlacement();
	}

	private void OnPopupContentClick(object? sender, RoutedEventArgs e) {
		// A click on a control within the popup of the collapsed group closes the popup, once the control has run its command
		Dispatcher.UIThread.Post(() => {
			this.SetCurrentValue(IsPopupOpenProperty, false);
			this.collapsedButton?.Flyout?.Hide();
		});
	}

	private void OnChildOverflowTargetPropertyChanged() => this.InvalidateMeasure();

	/// <summary>
	/// Invokes the button of the collapsed group when the key tip of the group is invoked.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		if ((e.Source == this) && (this.VariantSize == VariantSize.Collapsed) && (this.collapsedButton is { } button)) {
			this.SetCurrentValue(IsPopupOpenProperty, true);
			e.TargetScope = button.GetNestedKeyTipScope();
			e.Handled = true;
		}
	}

	/// <summary>
	/// Shows the key tip of the button of the collapsed group only while the group is collapsed.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
		if ((e.Source == this.collapsedButton) && (this.VariantSize != VariantSize.Collapsed))
			e.IsVisible = false;
	}

	private void OnLauncherButtonPropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs e) {
		if (e.OldValue is RibbonGroupLauncherButton oldButton)
			BarsHelper.ClearCommonParentElementPropertyBindings(oldButton, LayoutModeProperty);
		if (e.NewValue is RibbonGroupLauncherButton newButton)
			BarsHelper.BindToCommonPropertiesFromParentElement(newButton, this, LayoutModeProperty);
	}

	private void OnLayoutModePropertyChanged() {
		this.UpdatePseudoClasses();
		this.CoerceValue(IsVisibleProperty);
		this.PushVariantSizeToChildren();
		this.InvalidateMeasureForAllVisualsInSameTemplate();
	}

	/// <inheritdoc/>
	protected override void OnPropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if ((change.Property == SeparatorBrushProperty) && (this.ItemsPanelRoot is { } panel))
			panel.InvalidateVisual();
	}

	private void OnVariantSizePropertyChanged(global::Avalonia.AvaloniaPropertyChangedEventArgs e) {
		if (this.VariantSize != VariantSize.Collapsed)
			this.SetCurrentValue(IsPopupOpenProperty, false);
		this.CoerceValue(IsAnimationEnabledProperty);
		this.CoerceValue(IsVisibleProperty);
		this.UpdatePseudoClasses();
		this.UpdateExpandedControlPlacement();
		this.PushVariantSizeToChildren();
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this, LayoutModeProperty);
		BarControlService.SetVariantSize(container, this.GetChildVariantSize(container));
		base.PrepareContainerForItemOverride(container, item, index);
	}

	private void PushVariantSizeToChildren()
		=> this.TransferPropertyValueToItemsControlChildren<Control>(BarControlService.VariantSizeProperty, c => this.GetChildVariantSize(c));

	/// <summary>
	/// Shows the expanded content inline, or in the popup of the button of the collapsed group while the group is collapsed.
	/// </summary>
	private void UpdateExpandedControlPlacement() {
		if ((this.expandedControl is not { } content) || (this.inlineContentHost is not { } inlineHost))
			return;

		var isCollapsed = (this.VariantSize == VariantSize.Collapsed) && (this.popupContentHost is not null);
		var targetHost = isCollapsed ? this.popupContentHost! : inlineHost;
		if (targetHost.Child != content) {
			if (content.Parent is Decorator currentHost)
				currentHost.Child = null;
			targetHost.Child = content;
		}

		inlineHost.IsVisible = !isCollapsed;
		if (this.collapsedButton is { } button)
			button.IsVisible = isCollapsed;
	}

	/// <summary>
	/// Shows or hides the launcher button for the <see cref="LauncherButtonContent"/>.
	/// </summary>
	private void UpdateLauncherButton() {
		var content = this.LauncherButtonContent;
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
		var control = content as Control ?? (((content is not null) && (templateSelector is not null)) ? templateSelector.CreateItemsControlContainer(this, content) : null);
		this.LauncherButton = (control as RibbonGroupLauncherButton)!;
	}

	private void UpdatePseudoClasses() {
		var variantSize = this.VariantSize;
		this.PseudoClasses.SetWorkaround(":variant-collapsed", variantSize == VariantSize.Collapsed);
		this.PseudoClasses.SetWorkaround(":variant-small", variantSize == VariantSize.Small);
		this.PseudoClasses.SetWorkaround(":variant-medium", variantSize == VariantSize.Medium);
		this.PseudoClasses.SetWorkaround(":variant-large", variantSize == VariantSize.Large);
		this.PseudoClasses.SetWorkaround(":layout-mode-classic", this.LayoutMode == RibbonLayoutMode.Classic);
		this.PseudoClasses.SetWorkaround(":layout-mode-simplified", this.LayoutMode == RibbonLayoutMode.Simplified);
	}

	/// <inheritdoc/>
	public override string ToString() => this.GetType().FullName + "[Label='" + this.Label + "']";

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
