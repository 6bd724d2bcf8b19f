using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Animation;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using Avalonia;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.ComponentModel;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>Represents the items presenter used to display multiple tabs within a ribbon.</summary>
[ToolboxItem(false)]
[TemplatePart("PART_OverflowPresenter", typeof(ScrollableOverflowPresenter))]
[TemplatePart("PART_TabSelectionElement", typeof(Control))]
[TemplatePart("PART_MinimizedPopup", typeof(Popup))]
public partial class RibbonTabHeaderItemsControl : ItemsControl {

	private readonly AnimationRunner selectionAnimationRunner = new();
	private Control tabSelectionElement;
	private ScrollableOverflowPresenter overflowPresenter;
	private Popup? minimizedPopup;
	private static readonly Logger? logger = LoggerFactory.DefaultInstance.CreateLogger<RibbonTabHeaderItemsControl>();

	/// <summary>
	/// Identifies the <c>IsTabContentVisible</c> attached property.
	/// </summary>
	public static readonly AttachedProperty<bool> IsTabContentVisibleProperty =
		AvaloniaProperty.RegisterAttached<Visual, bool>("IsTabContentVisible", typeof(RibbonTabHeaderItemsControl), true);

	/// <summary>
	/// Identifies the <see cref="IsMinimizedPopupOpen"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsMinimizedPopupOpenProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, bool>(nameof(IsMinimizedPopupOpen));

	/// <summary>
	/// Identifies the <c>MinimizedPopupBackground</c> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> MinimizedPopupBackgroundProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, IBrush?>("MinimizedPopupBackground");

	/// <summary>
	/// Identifies the <c>MinimizedPopupContent</c> property.
	/// </summary>
	public static readonly StyledProperty<object?> MinimizedPopupContentProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, object?>("MinimizedPopupContent");

	/// <summary>
	/// Identifies the <c>MinimizedPopupCornerRadius</c> property.
	/// </summary>
	public static readonly StyledProperty<CornerRadius> MinimizedPopupCornerRadiusProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, CornerRadius>("MinimizedPopupCornerRadius");

	/// <summary>
	/// Identifies the <c>MinimizedPopupForeground</c> property.
	/// </summary>
	public static readonly StyledProperty<IBrush?> MinimizedPopupForegroundProperty =
		AvaloniaProperty.Register<RibbonTabHeaderItemsControl, IBrush?>("MinimizedPopupForeground");

	/// <summary>
	/// Initializes static members of the <see cref="RibbonTabHeaderItemsControl"/> class.
	/// </summary>
	static RibbonTabHeaderItemsControl() {
		IsMinimizedPopupOpenProperty.Changed.AddClassHandler<RibbonTabHeaderItemsControl>((x, e) => {
			x.IsMinimizedPopupOpenChanged();
		});
	}

	private void OverflowPresenter_ScrollOffsetChanged(object? sender, RoutedEventArgs e) {
		ArrangeSelectionElement(true);
	}

	/// <summary>
	/// Gets the <see cref="ScrollableOverflowPresenter"/> that contains the tabs.
	/// </summary>
	/// <value>The <see cref="ScrollableOverflowPresenter"/> that contains the tabs.</value>
	internal ScrollableOverflowPresenter? OverflowPresenter {
		get => this.overflowPresenter;
		private set {
			if (this.overflowPresenter != value) {
				if (this.overflowPresenter is not null) {
					this.overflowPresenter.ScrollOffsetChanged -= OverflowPresenter_ScrollOffsetChanged;
				}

				this.overflowPresenter = value;

				if (this.overflowPresenter is not null) {
					this.overflowPresenter.ScrollOffsetChanged += OverflowPresenter_ScrollOffsetChanged;
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the visual element that indicates the selected tab.
	/// </summary>
	/// <value>The visual element that indicates the selected tab.</value>
	private Control? TabSelectionElement {
		get => this.tabSelectionElement!;
		set => this.tabSelectionElement = value!;
	}

	/// <summary>
	/// Clears the specified container.
	/// </summary>
	/// <param name="container">The container to clear.</param>
	protected override void ClearContainerForItemOverride(Control container) {
		var tabHeader = container as RibbonTabHeader;

		if (tabHeader is not null) {
			BarsHelper.ClearCommonParentElementPropertyBindings(tabHeader, BarControlService.LabelProperty, BarControlService.TitleProperty, SelectingItemsControl.IsSelectedProperty, InputElement.IsEnabledProperty, Visual.IsVisibleProperty);
			BarsHelper.ClearCommonParentElementPropertyBindings(tabHeader, IsTabContentVisibleProperty);
			tabHeader.ClearValue(StyledElement.DataContextProperty);
			tabHeader.ClearValue(AutomationProperties.AutomationIdProperty);
			tabHeader.ClearValue(RibbonTabHeader.ContextualTabGroupProperty);
			tabHeader.ClearValue(RibbonTabHeader.IsFirstTabInContextualTabGroupProperty);
			tabHeader.ClearValue(RibbonTabHeader.IsLastTabInContextualTabGroupProperty);
			tabHeader.ClearValue(RibbonTabHeader.KeyProperty);
			tabHeader.ClearValue(RibbonTabHeader.KeyTipTextProperty);
			tabHeader.ClearValue(ToolTip.TipProperty);
		}

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Gets the container for the specified item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	/// <returns>The container for the specified item.</returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
		return new RibbonTabHeader();
	}

	/// <summary>
	/// Gets a value indicating whether the container is as a container for its item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">When this method returns, contains the recycle key.</param>
	/// <returns><c>true</c> if the specified item is its own container; otherwise, <c>false</c>.</returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		if (item is RibbonTabHeader) {
			recycleKey = null;
			return false;
		}

		recycleKey = DefaultRecycleKey;
		return true;
	}

	/// <summary>
	/// Invoked when the template is applied.
	/// </summary>
	/// <param name="e">The event that occurred.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		this.MinimizedPopup = e.NameScope.Get<Popup>("PART_MinimizedPopup");
		this.OverflowPresenter = e.NameScope.Get<ScrollableOverflowPresenter>("PART_OverflowPresenter");
		this.TabSelectionElement = e.NameScope.Get<Control>("PART_TabSelectionElement");
	}

	/// <summary>
	/// When overridden in a derived class, returns class-specific <see cref="AutomationPeer"/> subclass to be used for the <see cref="RibbonTabHeaderItemsControl"/> subclass.
	/// </summary>
	/// <returns>The class-specific subclass of <see cref="AutomationPeer"/>.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() {
		return new RibbonTabHeaderItemsControlAutomationPeer(this);
	}

	/// <summary>
	/// Called when the control is loaded.
	/// </summary>
	/// <param name="e">The event that occurred.</param>
	protected override void OnLoaded(RoutedEventArgs e) {
		base.OnLoaded(e);

		this.ArrangeSelectionElement(false);
	}

	/// <summary>
	/// Prepares the container for the item.
	/// </summary>
	/// <param name="container">The container.</param>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		var tabHeader = container as RibbonTabHeader;

		if (tabHeader is not null) {
			var tabItem = item as RibbonTabItem;

			if (tabItem is not null) {
				BarsHelper.BindToCommonPropertiesFromParentElement(tabHeader, tabItem, BarControlService.LabelProperty, BarControlService.TitleProperty, SelectingItemsControl.IsSelectedProperty, InputElement.IsEnabledProperty, Visual.IsVisibleProperty);
				BarsHelper.BindToPropertiesFromParentElement(tabHeader, this, IsTabContentVisibleProperty);
				tabHeader.SetCurrentValue(StyledElement.DataContextProperty, item);
				tabHeader.BindToProperty(AutomationProperties.AutomationIdProperty, tabItem, AutomationProperties.AutomationIdProperty);
				tabHeader.BindToProperty(RibbonTabHeader.ContextualTabGroupProperty, tabItem, RibbonTabItem.ContextualTabGroupProperty);
				tabHeader.BindToProperty(RibbonTabHeader.IsFirstTabInContextualTabGroupProperty, tabItem, RibbonTabItem.IsFirstTabInContextualTabGroupProperty);
				tabHeader.BindToProperty(RibbonTabHeader.IsLastTabInContextualTabGroupProperty, tabItem, RibbonTabItem.IsLastTabInContextualTabGroupProperty);
				tabHeader.BindToProperty(RibbonTabHeader.KeyProperty, tabItem, RibbonTabItem.KeyProperty);
				tabHeader.BindToProperty(RibbonTabHeader.KeyTipTextProperty, tabItem, RibbonTabItem.KeyTipTextProperty);
				tabHeader.BindToProperty(ToolTip.TipProperty, tabItem, RibbonTabItem.HeaderToolTipProperty);
			}
		}

		base.PrepareContainerForItemOverride(container, item, index);
	}

	public override string ToString() {
		return $"{this.GetType().FullName}[{this.Items.Count} tabs]";
	}

	/// <summary>
	/// Called when the <see cref="IsMinimizedPopupOpenProperty"/> property has changed.
	/// </summary>
	private void IsMinimizedPopupOpenChanged() {
		using var _ = logger?.BeginScope();

		if (this.IsMinimizedPopupOpen) {
			this.EnsureMinimizedPopupSizing();
			this.MinimizedPopup?.Open();

			Dispatcher.UIThread.InvokeAsync(() => {
				this.FocusFirstFocusableElement();
			}, DispatcherPriority.Loaded);
		}
		else {
			this.MinimizedPopup?.Close();
		}
	}

	/// <summary>
	/// Ensures that <see cref="MinimizedPopup"/> is configured to display content.
	/// </summary>
	private void EnsureMinimizedPopupSizing() {
		using var _ = logger?.BeginScope();

		if (this.MinimizedPopup is { } minimizedPopup) {
			if (this.Parent is Panel repeaterPanel) {
				Thickness ribbonMargin = default;

				if (repeaterPanel.TemplatedParent is Ribbon ribbon) {
					ribbonMargin = new(ribbon.Margin.Left, 0, ribbon.Margin.Right, 0);
					minimizedPopup.PlacementTarget = ribbon;
				}

				if (minimizedPopup.Child is Control popupContent) {
					popupContent.Width = ribbonMargin.Left + repeaterPanel.Bounds.Width + ribbonMargin.Right;
				}
			}
		}
	}

	/// <summary>
	/// Focuses the first focusable element within the minimized popup.
	/// </summary>
	/// <returns>The element that received focus, or <c>null</c> if none did.</returns>
	private InputElement? FocusFirstFocusableElement() {
		var minimizedPopup = this.MinimizedPopup;
		var firstFocusableElement = minimizedPopup?.Child?.GetFirstFocusableVisualDescendant();
		var inputElement = firstFocusableElement as InputElement;

		if (inputElement?.Focus() == true) {
			return inputElement;
		}

		return null;
	}

	/// <summary>
	/// Gets whether the popup for minimized tab contents is open.
	/// </summary>
	/// <value>Whether the popup for minimized tab contents is open.</value>
	public bool IsMinimizedPopupOpen {
		get => this.GetValue<bool>(IsMinimizedPopupOpenProperty);
	}

	/// <summary>
	/// Gets or sets the <see cref="Popup"/> for minimized tab contents.
	/// </summary>
	/// <value>The <see cref="Popup"/> for minimized tab contents.</value>
	private Popup? MinimizedPopup {
		get => this.minimizedPopup;
		set {
			if (this.minimizedPopup is not null) {
				this.minimizedPopup.Closed -= this.OnMinimizedPopupClosed;
				this.minimizedPopup.Child?.RemoveHandler(Button.ClickEvent, this.OnMinimizedPopupContentClick);
				this.minimizedPopup.Child?.RemoveHandler(KeyDownEvent, this.OnMinimizedPopupKeyDown);
			}
			this.minimizedPopup = value;
			if (this.minimizedPopup is not null) {
				this.minimizedPopup.Closed += this.OnMinimizedPopupClosed;
				this.minimizedPopup.Child?.AddHandler(Button.ClickEvent, this.OnMinimizedPopupContentClick, RoutingStrategies.Bubble, handledEventsToo: true);
				this.minimizedPopup.Child?.AddHandler(KeyDownEvent, this.OnMinimizedPopupKeyDown);
			}
		}
	}
}
