using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class Ribbon {

	private Control? primaryContent;
	private Decorator? primaryContentHost;
	private RibbonTabHeaderItemsControl? tabHeaderItemsControl;
	private RibbonContextualTabGroupItemsControl? contextualTabGroupItemsControl;
	private ContentPresenter? qatAbovePresenter;
	private ContentPresenter? qatBelowPresenter;

	/// <summary>Identifies the <see cref="ItemsPresenterMinHeight"/> property.</summary>
	public static readonly StyledProperty<double> ItemsPresenterMinHeightProperty = AvaloniaProperty.Register<Ribbon, double>(nameof(ItemsPresenterMinHeight));

	/// <summary>Identifies the <c>MenuOpening</c> routed event, raised when a menu of the ribbon is opening.</summary>
	public static readonly RoutedEvent<BarMenuEventArgs> MenuOpeningEvent;

	/// <summary>
	/// Initializes a new instance of the <see cref="Ribbon"/> class.
	/// </summary>
	public Ribbon() {
		this.SelectionMode = SelectionMode.AlwaysSelected;
		BarControlService.SetRootBarControl(this, this);
		this.CoerceValue(ApplicationButtonContentProperty);
		this.CoerceValue(QuickAccessToolBarContentProperty);
		this.CoerceValue(ClearFooterCommandProperty);
		this.AddHandler(ContextRequestedEvent, (_, e) => this.NotifyContextRequested(e));
		this.ContextualTabGroups = new System.Collections.ObjectModel.ObservableCollection<object>();
	}

	#region Properties

	/// <summary>Gets or sets whether the quick access toolbar may be shown in an external host, such as the title bar of the window.</summary>
	public bool AllowExternalQuickAccessToolBarHost { get => GetValue(AllowExternalQuickAccessToolBarHostProperty); set => SetValue(AllowExternalQuickAccessToolBarHostProperty, value); }

	/// <summary>Gets or sets whether the items of the quick access toolbar may show their labels.</summary>
	public bool AllowLabelsOnQuickAccessToolBar { get => GetValue(AllowLabelsOnQuickAccessToolBarProperty); set => SetValue(AllowLabelsOnQuickAccessToolBarProperty, value); }

	/// <summary>Gets the application button, when the <see cref="ApplicationButtonContent"/> is one.</summary>
	public RibbonApplicationButton? ApplicationButton { get => GetValue(ApplicationButtonProperty); private set => SetValue(ApplicationButtonProperty, value); }

	/// <summary>Gets or sets the content shown at the start of the tab row; by default a <see cref="RibbonApplicationButton"/>.</summary>
	public object? ApplicationButtonContent { get => GetValue(ApplicationButtonContentProperty); set => SetValue(ApplicationButtonContentProperty, value); }

	/// <summary>Gets or sets the control theme of the application button.</summary>
	public ControlTheme ApplicationButtonTheme { get => GetValue(ApplicationButtonThemeProperty); set => SetValue(ApplicationButtonThemeProperty, value); }

	/// <summary>Gets or sets whether the tab headers are shown.</summary>
	public bool AreTabsVisible { get => GetValue(AreTabsVisibleProperty); set => SetValue(AreTabsVisibleProperty, value); }

	/// <summary>Gets the backstage, when the <see cref="BackstageContent"/> is one.</summary>
	public RibbonBackstage? Backstage { get => GetValue(BackstageProperty); private set => SetValue(BackstageProperty, value); }

	/// <summary>Gets or sets the content that the application button opens.</summary>
	public object? BackstageContent { get => GetValue(BackstageContentProperty); set => SetValue(BackstageContentProperty, value); }

	/// <summary>Gets or sets the control theme of the backstage.</summary>
	public ControlTheme BackstageTheme { get => GetValue(BackstageThemeProperty); set => SetValue(BackstageThemeProperty, value); }

	/// <summary>Gets or sets whether the user may change the layout mode.</summary>
	public bool CanChangeLayoutMode { get => GetValue(CanChangeLayoutModeProperty); set => SetValue(CanChangeLayoutModeProperty, value); }

	/// <summary>Gets or sets the command that closes the footer; by default one that hides it.</summary>
	public ICommand ClearFooterCommand { get => GetValue(ClearFooterCommandProperty); set => SetValue(ClearFooterCommandProperty, value); }

	/// <summary>Gets or sets the contextual tab groups.</summary>
	public System.Collections.IList ContextualTabGroups { get => GetValue(ContextualTabGroupsProperty); set => SetValue(ContextualTabGroupsProperty, value); }

	/// <summary>Gets the quick access toolbar host outside of the ribbon, if one is used.</summary>
	public RibbonQuickAccessToolBarHost? ExternalQuickAccessToolBarHost { get; internal set; }

	/// <summary>Gets or sets the content of the footer.</summary>
	public object? FooterContent { get => GetValue(FooterContentProperty); set => SetValue(FooterContentProperty, value); }

	/// <summary>Gets the footer control that shows the <see cref="FooterContent"/>.</summary>
	internal RibbonFooterControl? FooterControl { get => GetValue(FooterControlProperty); private set => SetValue(FooterControlProperty, value); }

	/// <summary>Gets or sets the label mode of the groups.</summary>
	public RibbonGroupLabelMode GroupLabelMode { get => GetValue(GroupLabelModeProperty); set => SetValue(GroupLabelModeProperty, value); }

	/// <summary>Gets or sets whether the ribbon animates its changes.</summary>
	public new bool IsAnimationEnabled { get => GetValue(IsAnimationEnabledProperty); set => SetValue(IsAnimationEnabledProperty, value); }

	/// <summary>Gets or sets whether the application button is shown.</summary>
	public bool IsApplicationButtonVisible { get => GetValue(IsApplicationButtonVisibleProperty); set => SetValue(IsApplicationButtonVisibleProperty, value); }

	/// <summary>Gets or sets whether the backstage is open.</summary>
	public bool IsBackstageOpen {
		get => this.Backstage?.IsOpen ?? false;
		set {
			if (this.Backstage is { } backstage)
				backstage.IsOpen = value;
		}
	}

	/// <summary>Gets or sets whether the ribbon is collapsed, showing nothing but its tab row.</summary>
	public bool IsCollapsed { get => GetValue(IsCollapsedProperty); set => SetValue(IsCollapsedProperty, value); }

	/// <summary>Gets or sets whether the ribbon may be collapsed.</summary>
	public bool IsCollapsible { get => GetValue(IsCollapsibleProperty); set => SetValue(IsCollapsibleProperty, value); }

	/// <summary>Gets or sets whether the container of the tab contents is shown.</summary>
	public bool IsContentContainerVisible { get => GetValue(IsContentContainerVisibleProperty); set => SetValue(IsContentContainerVisibleProperty, value); }

	/// <summary>Gets or sets whether a separator is shown above the footer.</summary>
	public bool IsFooterSeparatorVisible { get => GetValue(IsFooterSeparatorVisibleProperty); set => SetValue(IsFooterSeparatorVisibleProperty, value); }

	/// <summary>Gets or sets whether the footer is shown.</summary>
	public bool IsFooterVisible { get => GetValue(IsFooterVisibleProperty); set => SetValue(IsFooterVisibleProperty, value); }

	/// <summary>Gets or sets whether the ribbon may be minimized.</summary>
	public bool IsMinimizable { get => GetValue(IsMinimizableProperty); set => SetValue(IsMinimizableProperty, value); }

	/// <summary>Gets or sets whether the ribbon is minimized, showing the contents of a tab in a popup when the tab is clicked.</summary>
	public bool IsMinimized { get => GetValue(IsMinimizedProperty); set => SetValue(IsMinimizedProperty, value); }

	/// <summary>Gets or sets whether the popup of the minimized ribbon is open.</summary>
	public bool IsMinimizedPopupOpen { get => GetValue(IsMinimizedPopupOpenProperty); set => SetValue(IsMinimizedPopupOpenProperty, value); }

	/// <summary>Gets or sets whether the options button is shown.</summary>
	public bool IsOptionsButtonVisible { get => GetValue(IsOptionsButtonVisibleProperty); set => SetValue(IsOptionsButtonVisibleProperty, value); }

	/// <summary>Gets whether the quick access toolbar is shown above the ribbon in the title bar of the window.</summary>
	internal bool IsQuickAccessToolBarVisibleAboveInTitleBar
		=> (this.QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above) && (this.QuickAccessToolBar?.GetValue(BarControlService.IsInWindowTitleBarProperty) == true);

	/// <summary>Gets or sets whether a separator is shown beside the quick access toolbar.</summary>
	public bool IsQuickAccessToolBarSeparatorVisible { get => GetValue(IsQuickAccessToolBarSeparatorVisibleProperty); set => SetValue(IsQuickAccessToolBarSeparatorVisibleProperty, value); }

	/// <summary>Gets or sets the selector of the item container templates.</summary>
	public new IItemContainerTemplateSelector? ItemContainerTemplateSelector { get => GetValue(ItemContainerTemplateSelectorProperty); set => SetValue(ItemContainerTemplateSelectorProperty, value); }

	/// <summary>Gets or sets the minimum height of the presenter of the tab contents, so that the ribbon keeps its height when tabs change.</summary>
	public double ItemsPresenterMinHeight { get => GetValue(ItemsPresenterMinHeightProperty); set => SetValue(ItemsPresenterMinHeightProperty, value); }

	/// <summary>Gets or sets the layout mode.</summary>
	public RibbonLayoutMode LayoutMode { get => GetValue(LayoutModeProperty); set => SetValue(LayoutModeProperty, value); }

	/// <summary>Gets or sets the key tip text of the options button.</summary>
	public string? OptionsButtonKeyTipText { get => GetValue(OptionsButtonKeyTipTextProperty); set => SetValue(OptionsButtonKeyTipTextProperty, value); }

	/// <summary>Gets or sets the label of the options button.</summary>
	public string? OptionsButtonLabel { get => GetValue(OptionsButtonLabelProperty); set => SetValue(OptionsButtonLabelProperty, value); }

	/// <summary>Gets or sets the tooltip of the options button.</summary>
	public object? OptionsButtonToolTip { get => GetValue(OptionsButtonToolTipProperty); set => SetValue(OptionsButtonToolTipProperty, value); }

	/// <summary>Gets the quick access toolbar, when the <see cref="QuickAccessToolBarContent"/> is one.</summary>
	public RibbonQuickAccessToolBar? QuickAccessToolBar { get => GetValue(QuickAccessToolBarProperty); private set => SetValue(QuickAccessToolBarProperty, value); }

	/// <summary>Gets or sets the content of the quick access toolbar area; by default a <see cref="RibbonQuickAccessToolBar"/>.</summary>
	public object? QuickAccessToolBarContent { get => GetValue(QuickAccessToolBarContentProperty); set => SetValue(QuickAccessToolBarContentProperty, value); }

	/// <summary>Gets or sets where the quick access toolbar is shown.</summary>
	public RibbonQuickAccessToolBarLocation QuickAccessToolBarLocation { get => GetValue(QuickAccessToolBarLocationProperty); set => SetValue(QuickAccessToolBarLocationProperty, value); }

	/// <summary>Gets or sets whether the quick access toolbar is shown.</summary>
	public RibbonQuickAccessToolBarMode QuickAccessToolBarMode { get => GetValue(QuickAccessToolBarModeProperty); set => SetValue(QuickAccessToolBarModeProperty, value); }

	/// <summary>Gets or sets the control theme of the quick access toolbar.</summary>
	public ControlTheme QuickAccessToolBarTheme { get => GetValue(QuickAccessToolBarThemeProperty); set => SetValue(QuickAccessToolBarThemeProperty, value); }

	/// <summary>Gets the control of the template that shows the tab headers.</summary>
	internal RibbonTabHeaderItemsControl? TabHeaderItemsControl => this.tabHeaderItemsControl;

	/// <summary>Gets the toolbar of the tab row, when the <see cref="TabRowToolBarContent"/> is one.</summary>
	internal RibbonTabRowToolBar? TabRowToolBar { get => GetValue(TabRowToolBarProperty); private set => SetValue(TabRowToolBarProperty, value); }

	/// <summary>Gets or sets the content shown at the end of the tab row.</summary>
	public object? TabRowToolBarContent { get => GetValue(TabRowToolBarContentProperty); set => SetValue(TabRowToolBarContentProperty, value); }

	/// <summary>Gets or sets the control theme of the toolbar of the tab row.</summary>
	public ControlTheme TabRowToolBarTheme { get => GetValue(TabRowToolBarThemeProperty); set => SetValue(TabRowToolBarThemeProperty, value); }

	#endregion

	#region Events

	/// <summary>Occurs when <see cref="IsCollapsed"/> changes.</summary>
	public event EventHandler<RoutedEventArgs>? IsCollapsedChanged { add => AddHandler(IsCollapsedChangedEvent, value); remove => RemoveHandler(IsCollapsedChangedEvent, value); }

	/// <summary>Occurs when <see cref="IsMinimized"/> changes.</summary>
	public event EventHandler<RoutedEventArgs>? IsMinimizedChanged { add => AddHandler(IsMinimizedChangedEvent, value); remove => RemoveHandler(IsMinimizedChangedEvent, value); }

	/// <summary>Occurs when a menu of the ribbon is opening; a handler may cancel the opening.</summary>
	public event EventHandler<BarMenuEventArgs>? MenuOpening { add => AddHandler(MenuOpeningEvent, value); remove => RemoveHandler(MenuOpeningEvent, value); }

	/// <summary>Occurs when <see cref="QuickAccessToolBarLocation"/> changes.</summary>
	public event EventHandler<RoutedEventArgs>? QuickAccessToolBarLocationChanged { add => AddHandler(QuickAccessToolBarLocationChangedEvent, value); remove => RemoveHandler(QuickAccessToolBarLocationChangedEvent, value); }

	/// <summary>Occurs when <see cref="QuickAccessToolBarMode"/> changes.</summary>
	public event EventHandler<RoutedEventArgs>? QuickAccessToolBarModeChanged { add => AddHandler(QuickAccessToolBarModeChangedEvent, value); remove => RemoveHandler(QuickAccessToolBarModeChangedEvent, value); }

	#endregion

	#region Tabs

	/// <summary>
	/// Animates the selection indicator of the tab row to the selected tab.
	/// </summary>
	internal void AnimateTabSelectionIndicator() => this.tabHeaderItemsControl?.ArrangeSelectionElement(true);

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container) {
		BarsHelper.ClearCommonParentElementPropertyBindings(container, LayoutModeProperty);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		var templateSelector = this.ItemContainerTemplateSelector;
		return ((templateSelector is not null) ? templateSelector.CreateItemsControlContainer(this, item!) : null) ?? new RibbonTabItem();
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		recycleKey = (item is RibbonTabItem) ? null : DefaultRecycleKey;
		return item is not RibbonTabItem;
	}

	/// <summary>
	/// Selects the tab of a header that got the focus.
	/// </summary>
	/// <param name="header">The tab header.</param>
	internal void NotifyTabHeaderFocused(RibbonTabHeader header) {
		if (!this.IsMinimized && (header.DataContext is RibbonTabItem tabItem))
			this.SelectedItem = tabItem;
	}

	/// <summary>
	/// Selects the tab of a header that was clicked or invoked; a double click minimizes or restores the ribbon.
	/// </summary>
	/// <param name="header">The tab header.</param>
	/// <param name="clickCount">The number of clicks; 0 when invoked with the keyboard.</param>
	internal void NotifyTabHeaderSelected(RibbonTabHeader header, int clickCount) {
		if (header.DataContext is not RibbonTabItem tabItem)
			return;

		if ((clickCount == 2) && this.IsMinimizable) {
			this.SetCurrentValue(IsMinimizedProperty, !this.IsMinimized);
			this.SelectedItem = tabItem;
			return;
		}

		var wasSelected = ReferenceEquals(this.SelectedItem, tabItem);
		this.SelectedItem = tabItem;
		if (this.IsMinimized)
			this.SetCurrentValue(IsMinimizedPopupOpenProperty, !(wasSelected && this.IsMinimizedPopupOpen));
	}

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);
		if (e.Handled || (e.Source is not RibbonTabHeader header) || (e.KeyModifiers != KeyModifiers.None))
			return;

		// Arrow keys move the selection along the tab row
		var direction = e.Key switch { Key.Left => -1, Key.Right => 1, _ => 0 };
		if ((direction != 0) && this.GetNextTabHeader(header, direction) is { } nextHeader) {
			nextHeader.Focus(NavigationMethod.Directional);
			if (nextHeader.DataContext is RibbonTabItem tabItem)
				this.SelectedItem = tabItem;
			e.Handled = true;
		}
	}

	private RibbonTabHeader? GetNextTabHeader(RibbonTabHeader header, int direction) {
		var headers = this.tabHeaderItemsControl?.GetRealizedContainers().OfType<RibbonTabHeader>().Where(h => h.IsVisible && h.IsEnabled).ToList();
		if ((headers is null) || (headers.Count == 0))
			return null;
		var index = headers.IndexOf(header);
		return headers[(index + direction + headers.Count) % headers.Count];
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this, LayoutModeProperty);
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <inheritdoc/>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == SelectedItemProperty) {
			// The headers take the selection from their tabs after this change
			Dispatcher.UIThread.Post(this.AnimateTabSelectionIndicator, DispatcherPriority.Loaded);
		}
		else if (change.Property == IsMinimizableProperty) {
			this.canMinimize = this.IsMinimizable && (this.primaryContentHost is not null);
			this.CoerceValue(IsMinimizedProperty);
		}
	}

	/// <summary>
	/// Moves the focus between the tab row and the contents of the selected tab with the Up and Down keys.
	/// </summary>
	(bool handled, IInputElement? next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction) {
		if ((direction == NavigationDirection.Down) && (element is RibbonTabHeader) && (this.SelectedItem is RibbonTabItem tabItem))
			return (true, tabItem.GetFirstFocusableVisualDescendant());

		if ((direction == NavigationDirection.Up) && (element is Visual visual) && (this.SelectedItem is RibbonTabItem selectedTabItem)
			&& selectedTabItem.IsVisualAncestorOf(visual))
			return (true, this.tabHeaderItemsControl?.ContainerFromItem(selectedTabItem));

		return (false, null);
	}

	#endregion

	#region Template

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		this.primaryContent = e.NameScope.Find<Control>("PART_PrimaryContent");
		this.primaryContentHost = e.NameScope.Find<Decorator>("PART_PrimaryContentHost");
		this.qatAbovePresenter = e.NameScope.Find<ContentPresenter>("PART_QatAbovePresenter");
		this.qatBelowPresenter = e.NameScope.Find<ContentPresenter>("PART_QatBelowPresenter");

		if (this.tabHeaderItemsControl is { } oldTabHeaderItemsControl)
			BarsHelper.ClearCommonParentElementPropertyBindings(oldTabHeaderItemsControl, LayoutModeProperty);
		this.tabHeaderItemsControl = e.NameScope.Find<RibbonTabHeaderItemsControl>("PART_TabHeaderItemsControl");
		if (this.tabHeaderItemsControl is { } newTabHeaderItemsControl) {
			BarsHelper.BindToCommonPropertiesFromParentElement(newTabHeaderItemsControl, this, LayoutModeProperty);
			newTabHeaderItemsControl.ItemsSource = this.Items;
		}

		this.contextualTabGroupItemsControl = e.NameScope.Find<RibbonContextualTabGroupItemsControl>("PART_ContextualTabGroupItemsControl");
		if (this.contextualTabGroupItemsControl is { } groupItemsControl) {
			BarsHelper.BindToCommonPropertiesFromParentElement(groupItemsControl, this, LayoutModeProperty);
			groupItemsControl.ItemsSource = this.ContextualTabGroups;
		}
		this.RequestUpdateContextualTabGroups();

		this.canMinimize = this.IsMinimizable && (this.primaryContentHost is not null);
		this.CoerceValue(IsMinimizedProperty);
		this.UpdatePrimaryContentPlacement();
		this.UpdateQuickAccessToolBarPlacement();
		this.UpdateFooterVisibility();
	}

	#endregion

	#region Property changes

	private ICommand CreateClearFooterCommand() => new DelegateCommand<object?>(_ => this.SetCurrentValue(IsFooterVisibleProperty, false));

	private void OnAllowExternalQuickAccessToolBarHostPropertyValueChanged() => this.UpdateQuickAccessToolBarPlacement();

	private void OnApplicationButtonContentPropertyValueChanged() => this.ApplicationButton = this.ApplicationButtonContent as RibbonApplicationButton;

	private void OnApplicationButtonPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) => this.RebindChild(e);

	private void OnBackstageContentPropertyValueChanged() => this.Backstage = this.BackstageContent as RibbonBackstage;

	/// <summary>
	/// Makes the backstage a logical child of the ribbon, which it shows over the window when open.
	/// </summary>
	private void OnBackstagePropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		if (e.OldValue is RibbonBackstage oldBackstage) {
			oldBackstage.SetCurrentValue(RibbonBackstage.IsOpenProperty, false);
			this.LogicalChildren.Remove(oldBackstage);
		}
		this.RebindChild(e);
		if (e.NewValue is RibbonBackstage newBackstage)
			this.LogicalChildren.Add(newBackstage);
	}

	private void OnContextualTabGroupsPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		if (this.contextualTabGroupItemsControl is { } groupItemsControl)
			groupItemsControl.ItemsSource = this.ContextualTabGroups;
		this.RequestUpdateContextualTabGroups();
	}

	private void OnFooterContentPropertyValueChanged() {
		var content = this.FooterContent;
		this.FooterControl = (content is null) ? null : (content as RibbonFooterControl ?? new RibbonFooterControl { Content = content });
	}

	private void OnFooterControlPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		this.RebindChild(e);
		this.UpdateFooterVisibility();
	}

	private void OnIsCollapsedPropertyValueChanged() {
		this.SetCurrentValue(IsContentContainerVisibleProperty, !this.IsCollapsed);
		this.RaiseEvent(new RoutedEventArgs(IsCollapsedChangedEvent, this));
	}

	private void OnIsMinimizedPopupOpenPropertyValueChanged() {
		this.tabHeaderItemsControl?.SetCurrentValue(RibbonTabHeaderItemsControl.IsMinimizedPopupOpenProperty, this.IsMinimizedPopupOpen);
		this.UpdateIsTabContentVisible();
	}

	private void OnIsMinimizedPropertyValueChanged() {
		this.PseudoClasses.SetWorkaround(":minimized", this.IsMinimized);
		if (!this.IsMinimized)
			this.SetCurrentValue(IsMinimizedPopupOpenProperty, false);
		this.UpdatePrimaryContentPlacement();
		this.UpdateIsTabContentVisible();
		this.RaiseEvent(new RoutedEventArgs(IsMinimizedChangedEvent, this));
	}

	private void OnItemContainerTemplateSelectorPropertyValueChanged() {
		// Containers made by the former selector are made again
		if (this.ItemsSource is { } itemsSource) {
			this.ItemsSource = null;
			this.ItemsSource = itemsSource;
		}
	}

	private void OnQuickAccessToolBarContentPropertyValueChanged() {
		this.QuickAccessToolBar = this.QuickAccessToolBarContent as RibbonQuickAccessToolBar;
		this.CoerceValue(QuickAccessToolBarModeProperty);
		this.UpdateQuickAccessToolBarPlacement();
	}

	private void OnQuickAccessToolBarLocationPropertyValueChanged() {
		this.QuickAccessToolBar?.SetCurrentValue(RibbonQuickAccessToolBar.LocationProperty, this.QuickAccessToolBarLocation);
		this.UpdateQuickAccessToolBarPlacement();
		this.RaiseEvent(new RoutedEventArgs(QuickAccessToolBarLocationChangedEvent, this));
	}

	private void OnQuickAccessToolBarModePropertyValueChanged() {
		this.UpdateQuickAccessToolBarPlacement();
		this.RaiseEvent(new RoutedEventArgs(QuickAccessToolBarModeChangedEvent, this));
	}

	private void OnQuickAccessToolBarPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) {
		this.RebindChild(e);
		this.QuickAccessToolBar?.SetCurrentValue(RibbonQuickAccessToolBar.LocationProperty, this.QuickAccessToolBarLocation);
	}

	private void OnTabRowToolBarContentPropertyValueChanged() => this.TabRowToolBar = this.TabRowToolBarContent as RibbonTabRowToolBar;

	private void OnTabRowToolBarPropertyValueChanged(AvaloniaPropertyChangedEventArgs e) => this.RebindChild(e);

	/// <summary>
	/// Moves the common bar properties of the ribbon from the former child control of a changed property to the new one.
	/// </summary>
	private void RebindChild(AvaloniaPropertyChangedEventArgs e) {
		if (e.OldValue is AvaloniaObject oldChild)
			BarsHelper.ClearCommonParentElementPropertyBindings(oldChild, LayoutModeProperty);
		if (e.NewValue is AvaloniaObject newChild)
			BarsHelper.BindToCommonPropertiesFromParentElement(newChild, this, LayoutModeProperty);
	}

	/// <summary>
	/// Shows the footer while it is enabled and the ribbon is not minimized.
	/// </summary>
	private void UpdateFooterVisibility() {
		if (this.FooterControl is { } footer)
			footer.IsVisible = this.IsFooterVisible && !this.IsMinimized;
	}

	private void UpdateIsTabContentVisible()
		=> this.tabHeaderItemsControl?.SetValue(RibbonTabHeaderItemsControl.IsTabContentVisibleProperty, !this.IsMinimized || this.IsMinimizedPopupOpen);

	/// <summary>
	/// Shows the tab contents in the ribbon, or in the popup of the tab row while the ribbon is minimized.
	/// </summary>
	private void UpdatePrimaryContentPlacement() {
		if ((this.primaryContent is not { } content) || (this.primaryContentHost is not { } host) || (this.tabHeaderItemsControl is not { } headers))
			return;

		if (this.IsMinimized) {
			host.Child = null;
			headers.SetCurrentValue(RibbonTabHeaderItemsControl.MinimizedPopupContentProperty, content);
		}
		else {
			headers.SetCurrentValue(RibbonTabHeaderItemsControl.MinimizedPopupContentProperty, null);
			host.Child = content;
		}
	}

	/// <summary>
	/// Shows the quick access toolbar above or below the ribbon, or hides it.
	/// </summary>
	private void UpdateQuickAccessToolBarPlacement() {
		var content = (this.QuickAccessToolBarMode == RibbonQuickAccessToolBarMode.None) ? null : this.QuickAccessToolBarContent;
		var isAbove = this.QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above;

		// The presenter that loses the toolbar lets go of it first
		(isAbove ? this.qatBelowPresenter : this.qatAbovePresenter)?.SetCurrentValue(ContentPresenter.ContentProperty, null);
		(isAbove ? this.qatAbovePresenter : this.qatBelowPresenter)?.SetCurrentValue(ContentPresenter.ContentProperty, content);
	}

	#endregion

	#region Contextual tab groups

	/// <summary>
	/// Resolves the contextual tab group of each tab, and marks the first and last tab of each group.
	/// </summary>
	internal void RequestUpdateContextualTabGroups() {
		var groups = this.ContextualTabGroups?.OfType<RibbonContextualTabGroup>().ToList();
		RibbonTabItem? previous = null;
		this.ExecuteOnItemsControlChildren<RibbonTabItem>(tabItem => {
			var group = (tabItem.ContextualTabGroupKey is { } key) ? groups?.FirstOrDefault(g => g.GetValue(RibbonContextualTabGroup.KeyProperty) == key) : null;
			tabItem.ContextualTabGroup = group;
			tabItem.SetValue(RibbonTabItem.IsFirstTabInContextualTabGroupProperty, (group is not null) && !ReferenceEquals(previous?.ContextualTabGroup, group));
			tabItem.SetValue(RibbonTabItem.IsLastTabInContextualTabGroupProperty, false);
			if ((previous?.ContextualTabGroup is { } previousGroup) && !ReferenceEquals(previousGroup, group))
				previous.SetValue(RibbonTabItem.IsLastTabInContextualTabGroupProperty, true);
			previous = tabItem;
		});
		if (previous?.ContextualTabGroup is not null)
			previous.SetValue(RibbonTabItem.IsLastTabInContextualTabGroupProperty, true);
	}

	/// <summary>
	/// Selects the first visible tab when the selected tab is hidden, as when its contextual tab group disappears.
	/// </summary>
	/// <param name="tabItem">The tab whose visibility changed.</param>
	internal void NotifyTabItemIsVisibleChanged(RibbonTabItem tabItem) {
		if (tabItem.IsVisible || !ReferenceEquals(this.SelectedItem, tabItem))
			return;
		RibbonTabItem? firstVisible = null;
		this.ExecuteOnItemsControlChildren<RibbonTabItem>(t => firstVisible ??= t.IsVisible ? t : null);
		if (firstVisible is not null)
			this.SelectedItem = firstVisible;
	}

	#endregion

	#region Menus

	/// <summary>
	/// Fills the menu of the options button before it opens: showing the tabs only (minimizing), the layout modes and showing the quick access toolbar.
	/// </summary>
	/// <param name="button">The options button.</param>
	internal void InitializeOptionsButtonMenu(RibbonOptionsButton button) {
		var items = button.Items;
		items.Clear();
		if (this.IsMinimizable)
			items.Add(CreateMenuItem(SR.GetString(SRName.UIRibbonMinimizeText), () => this.SetCurrentValue(IsMinimizedProperty, !this.IsMinimized), this.IsMinimized));
		if (this.CanChangeLayoutMode) {
			items.Add(CreateMenuItem(SR.GetString(SRName.UIRibbonClassicLayoutText), () => this.SetCurrentValue(LayoutModeProperty, RibbonLayoutMode.Classic),
				this.LayoutMode == RibbonLayoutMode.Classic, MenuItemToggleType.Radio));
			items.Add(CreateMenuItem(SR.GetString(SRName.UIRibbonSimplifiedLayoutText), () => this.SetCurrentValue(LayoutModeProperty, RibbonLayoutMode.Simplified),
				this.LayoutMode == RibbonLayoutMode.Simplified, MenuItemToggleType.Radio));
		}
		if (this.QuickAccessToolBar is not null) {
			var isShown = this.QuickAccessToolBarMode != RibbonQuickAccessToolBarMode.None;
			items.Add(CreateMenuItem(SR.GetString(SRName.UIQuickAccessToolBarShowText),
				() => this.SetCurrentValue(QuickAccessToolBarModeProperty, isShown ? RibbonQuickAccessToolBarMode.None : RibbonQuickAccessToolBarMode.Visible), isShown));
		}
	}

	/// <summary>
	/// Fills the menu of the customize button of the quick access toolbar before it opens: an item per toolbar item (and per common item), checked
	/// while it is shown, which shows or hides it; and an item that moves the toolbar below or above the ribbon.
	/// </summary>
	/// <param name="button">The customize button.</param>
	internal void InitializeQuickAccessToolBarCustomizeButtonMenu(RibbonQuickAccessToolBarCustomizeButton button) {
		var items = button.Items;
		items.Clear();
		if (this.QuickAccessToolBar is not { } toolBar)
			return;

		items.Add(CreateMenuHeading(SR.GetString(SRName.UIQuickAccessToolBarCustomizeButtonText)));
		var toolBarItems = toolBar.Items.OfType<Control>().ToList();
		var commonItems = toolBar.GetValue(RibbonQuickAccessToolBar.CommonItemsProperty)?.OfType<Control>().Except(toolBarItems) ?? Enumerable.Empty<Control>();
		foreach (var control in toolBarItems.Concat(commonItems).ToList()) {
			var isShown = toolBarItems.Contains(control) && control.IsVisible;
			items.Add(CreateMenuItem(BarControlService.GetLabel(control), () => {
				if (toolBar.Items.Contains(control))
					control.SetCurrentValue(IsVisibleProperty, !isShown);
				else
					toolBar.Items.Add(control);
			}, isShown));
		}
		items.Add(new BarMenuSeparator());
		items.Add(this.CreateQuickAccessToolBarLocationMenuItem());
	}

	/// <summary>
	/// Fills the menu of the overflow button of a group before it opens: the content of the group that holds the button, under its heading.
	/// </summary>
	/// <param name="button">The overflow button.</param>
	/// <returns>The bindings that tie the menu items to their controls, to dispose when the menu closes.</returns>
	internal List<IDisposable> InitializeRibbonGroupOverflowButtonMenu(RibbonGroupOverflowButton button)
		=> InitializeOverflowButtonMenu(button, (button.FindAncestorOfType<RibbonGroup>() is { } group) ? new[] { group } : Array.Empty<RibbonGroup>());

	/// <summary>
	/// Fills the menu of the overflow button of a tab before it opens: the groups that the simplified layout has no room for, each under a heading.
	/// </summary>
	/// <param name="button">The overflow button.</param>
	/// <returns>The bindings that tie the menu items to their controls, to dispose when the menu closes.</returns>
	internal List<IDisposable> InitializeRibbonTabItemOverflowButtonMenu(RibbonTabItemOverflowButton button)
		=> InitializeOverflowButtonMenu(button, (button.TemplatedParent as RibbonTabItem)?.Items.OfType<RibbonGroup>().Where(RibbonTabItem.IsOverflowed) ?? Enumerable.Empty<RibbonGroup>());

	private static List<IDisposable> InitializeOverflowButtonMenu(BarPopupButtonBase button, IEnumerable<RibbonGroup> groups) {
		var bindings = new List<IDisposable>();
		button.Items.Clear();
		foreach (var group in groups) {
			button.Items.Add(CreateMenuHeading(group.Label));
			AddMenuItemsForControls(button.Items, group.Items, bindings);
		}

		return bindings;
	}

	/// <summary>
	/// Asks the ribbon for a context menu for the element that requested one.
	/// </summary>
	/// <param name="e">The event data.</param>
	internal void NotifyContextRequested(ContextRequestedEventArgs e) {
		if ((e.Source is Control source) && this.OpenContextMenuForElement(source))
			e.Handled = true;
	}

	bool IRootBarControl.NotifyMenuOpening(BarMenuItem menuItem) => BarsHelper.RaiseMenuOpening(menuItem, MenuOpeningEvent);

	bool IRootBarControl.NotifyMenuOpening(BarPopupButtonBase popupButton) => BarsHelper.RaiseMenuOpening(popupButton, MenuOpeningEvent);

	/// <summary>
	/// Opens the context menu of the ribbon for the specified element, if the element allows one: the <see cref="Control.ContextMenu"/> of the
	/// ribbon if it has one; otherwise a menu that adds the element to the quick access toolbar (or removes it from there) and moves the toolbar.
	/// </summary>
	/// <param name="sourceObj">The element for which the context menu is requested.</param>
	/// <returns><see langword="true"/> if a context menu was opened; otherwise, <see langword="false"/>.</returns>
	public bool OpenContextMenuForElement(Control sourceObj) {
		if (!BarControlService.GetAllowContextMenu(sourceObj))
			return false;

		var contextMenu = this.ContextMenu;
		if ((contextMenu is null) && (this.QuickAccessToolBar is { } toolBar) && (this.QuickAccessToolBarMode != RibbonQuickAccessToolBarMode.None)) {
			var items = new List<Control>();
			if (this.GetQuickAccessToolBarMenuTarget(sourceObj) is { } target) {
				if (toolBar.Items.Contains(target))
					items.Add(CreateMenuItem(SR.GetString(SRName.UIQuickAccessToolBarRemoveItemText), () => toolBar.Items.Remove(target)));
				else if (CreateQuickAccessToolBarItem(target) is not null) {
					var addItem = CreateMenuItem(SR.GetString(SRName.UIQuickAccessToolBarAddItemText), () => this.AddToQuickAccessToolBar(target));
					addItem.IsEnabled = !this.IsInQuickAccessToolBar(target);
					items.Add(addItem);
				}
			}
			items.Add(this.CreateQuickAccessToolBarLocationMenuItem());
			contextMenu = new ContextMenu { ItemsSource = items };
		}

		if (contextMenu is null)
			return false;
		contextMenu.Open(sourceObj);
		return true;
	}

	#endregion

}
