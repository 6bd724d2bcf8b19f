using System;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	/// <summary>
	/// Represents a customizable toolbar.
	/// </summary>
	[TemplatePart("PART_OverflowButton", typeof(StandaloneToolBarOverflowButton))]
	[TemplatePart("PART_OverflowPanel", typeof(StandaloneToolBarOverflowPanel))]
	public partial class StandaloneToolBar : ItemsControl, IOrientedElement, IOverflowingBarItemsControl, IOverflowingItemsControl, IRootBarControl, IVariantSizeItemContainer
	{
		/// <summary>Identifies the <c>MenuOpening</c> routed event, raised when a menu of the toolbar is opening.</summary>
		public static readonly RoutedEvent<BarMenuEventArgs> MenuOpeningEvent;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.HasShadow" /> styled property. </summary>
		public static readonly StyledProperty<bool> HasShadowProperty;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.IsOverflowed">IsOverflowed</see> styled property. </summary>
		public static readonly StyledProperty<bool> IsOverflowedProperty;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.ItemContainerTemplateSelector">ItemContainerTemplateSelector</see> styled property. </summary>
		public static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.ItemSpacing">ItemSpacing</see> styled property. </summary>
		public static readonly StyledProperty<double> ItemSpacingProperty;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.Orientation">Orientation</see> styled property. </summary>
		public static readonly StyledProperty<Orientation> OrientationProperty;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.OverflowButtonKeyTipText">OverflowButtonKeyTipText</see> styled property. </summary>
		public static readonly StyledProperty<string> OverflowButtonKeyTipTextProperty;

		/// <summary>Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.OverflowButtonToolTip">OverflowButtonToolTip</see> styled property. </summary>
		public static readonly StyledProperty<object?> OverflowButtonToolTipProperty;

		private StandaloneToolBarOverflowButton? overflowButton;

		private StandaloneToolBarOverflowPanel? overflowPanel;

		/// <summary>
		/// Initializes a new instance of the <see cref="StandaloneToolBar"/> class, which is the root bar control of its items.
		/// </summary>
		public StandaloneToolBar()
		{
			BarControlService.SetRootBarControl(this, this);
		}

		bool QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.IOverflowingBarItemsControl.IsOverflowed => this.GetValue(IsOverflowedProperty);

		bool QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IOverflowingItemsControl.CanOverflow => true;

		Panel? QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IOverflowingItemsControl.OverflowPanel => this.overflowPanel;

		/// <summary>
		/// Measures the items host panel, which gives each item the size it supports in a toolbar and moves the items that do not fit to the overflow panel.
		/// </summary>
		Size IVariantSizeItemContainer.ApplyVariantSizing(Size availableSize)
		{
			if (this.ItemsPanelRoot is not { } panel)
				return default;
			panel.Measure(availableSize);
			return panel.DesiredSize;
		}

		internal void InvalidateItemsHostPanelLayout() => this.ItemsPanelRoot?.InvalidateMeasure();

		static StandaloneToolBar()
		{
			HasShadowProperty = AvaloniaProperty.Register<StandaloneToolBar, bool>("HasShadow", defaultValue: false, inherits: false, BindingMode.OneWay, null);
			IsOverflowedProperty = AvaloniaProperty.Register<StandaloneToolBar, bool>("IsOverflowed", defaultValue: false, inherits: false, BindingMode.OneWay, null);
			ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<StandaloneToolBar>(null);
			ItemSpacingProperty = AvaloniaProperty.Register<StandaloneToolBar, double>("ItemSpacing", 1.0, inherits: false, BindingMode.OneWay, (double value) => DoubleExtensions.IsNonnegative(value), null);
			OrientationProperty = AvaloniaProperty.Register<StandaloneToolBar, Orientation>("Orientation", Orientation.Horizontal, inherits: false, BindingMode.OneWay, null);
			OverflowButtonKeyTipTextProperty = AvaloniaProperty.Register<StandaloneToolBar, string>("OverflowButtonKeyTipText", "00", inherits: false, BindingMode.OneWay, null);
			OverflowButtonToolTipProperty = AvaloniaProperty.Register<StandaloneToolBar, object?>("OverflowButtonToolTip", null, inherits: false, BindingMode.OneWay, null);
			MenuOpeningEvent = RoutedEvent.Register<StandaloneToolBar, BarMenuEventArgs>("MenuOpening", RoutingStrategies.Bubble);
			((StyledProperty<int>)OverflowingItemsControlPanelBase.OverflowedItemCountProperty).OverrideDefaultValue<StandaloneToolBar>(0);

			IsOverflowedProperty.Changed.AddClassHandler((StandaloneToolBar x, AvaloniaPropertyChangedEventArgs delegate_parameter) =>
							{
								x.InvalidateItemsHostPanelLayout();
							}
							);
			ItemSpacingProperty.Changed.AddClassHandler((StandaloneToolBar x, AvaloniaPropertyChangedEventArgs delegate_parameter) =>
							{
								x.InvalidateItemsHostPanelLayout();
							}
							);
			OrientationProperty.Changed.AddClassHandler((StandaloneToolBar x, AvaloniaPropertyChangedEventArgs delegate_parameter) =>
							{
								x.InvalidateItemsHostPanelLayout();
							}
							);
			OverflowingItemsControlPanelBase.OverflowedItemCountProperty.Changed.AddClassHandler<StandaloneToolBar>((Action<StandaloneToolBar, AvaloniaPropertyChangedEventArgs>)delegate(StandaloneToolBar x, AvaloniaPropertyChangedEventArgs e)
			{
				x.OnOverflowedItemCountChanged(e);
			});
		}

		/// <summary>
		/// Gets a value indicating whether the popup is open.
		/// </summary>
		/// <value>
		/// A value indicating whether the popup is open.
		/// </value>
		internal bool IsOverflowPopupOpen
		{
			get => this.overflowButton?.Flyout?.IsOpen == true;
			set
			{
				if (this.overflowButton is not { Flyout: { } flyout } button)
					return;
				if (value)
					flyout.ShowAt(button);
				else
					flyout.Hide();
			}
		}

		/// <summary>
		/// Gets a spacing value to use between each item.
		/// </summary>
		/// <value>
		/// A spacing value to use between each item.
		/// </value>
		public double ItemSpacing => this.GetValue(ItemSpacingProperty);

		/// <summary>
		/// Gets whether items are in the overflow panel.
		/// </summary>
		public bool IsOverflowed => this.GetValue(IsOverflowedProperty);

		/// <summary>
		/// Gets or sets the key tip text of the overflow button.
		/// </summary>
		public string OverflowButtonKeyTipText
		{
			get => this.GetValue(OverflowButtonKeyTipTextProperty);
			set => this.SetValue(OverflowButtonKeyTipTextProperty, value);
		}

		/// <summary>
		/// Gets or sets the tooltip of the overflow button.
		/// </summary>
		public object? OverflowButtonToolTip
		{
			get => this.GetValue(OverflowButtonToolTipProperty);
			set => this.SetValue(OverflowButtonToolTipProperty, value);
		}

		/// <summary>
		/// Marks the toolbar overflowed while items are in the overflow panel; the overflow popup closes once none are.
		/// </summary>
		private void OnOverflowedItemCountChanged(AvaloniaPropertyChangedEventArgs e)
		{
			var isOverflowed = e.GetNewValue<int>() > 0;
			this.SetValue(IsOverflowedProperty, isOverflowed);
			if (!isOverflowed)
				this.IsOverflowPopupOpen = false;
		}

		bool IRootBarControl.NotifyMenuOpening(BarMenuItem menuItem) => BarsHelper.RaiseMenuOpening(menuItem, MenuOpeningEvent);

		bool IRootBarControl.NotifyMenuOpening(BarPopupButtonBase popupButton) => BarsHelper.RaiseMenuOpening(popupButton, MenuOpeningEvent);

		/// <summary>
		/// Occurs when a menu of the toolbar is opening; a handler may cancel the opening.
		/// </summary>
		public event EventHandler<BarMenuEventArgs>? MenuOpening
		{
			add => this.AddHandler(MenuOpeningEvent, value);
			remove => this.RemoveHandler(MenuOpeningEvent, value);
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			if (this.overflowButton is { } oldButton)
				BarsHelper.ClearCommonParentElementPropertyBindings(oldButton);
			this.overflowButton = e.NameScope.Find<StandaloneToolBarOverflowButton>("PART_OverflowButton");
			if (this.overflowButton is { } newButton)
				BarsHelper.BindToCommonPropertiesFromParentElement(newButton, this);
			this.overflowPanel?.RemoveHandler(Button.ClickEvent, this.OnOverflowPanelClick);
			this.overflowPanel = e.NameScope.Find<StandaloneToolBarOverflowPanel>("PART_OverflowPanel");
			this.overflowPanel?.AddHandler(Button.ClickEvent, this.OnOverflowPanelClick, RoutingStrategies.Bubble, handledEventsToo: true);
		}

		private void OnOverflowPanelClick(object? sender, RoutedEventArgs e)
		{
			// A click on an item within the overflow popup closes the popup, once the item has run its command
			Dispatcher.UIThread.Post(() => this.IsOverflowPopupOpen = false);
		}

		/// <inheritdoc/>
		protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
		{
			recycleKey = (item is Visual) ? null : DefaultRecycleKey;
			return item is not Visual;
		}

		/// <inheritdoc/>
		protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		{
			var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);
			return ((templateSelector is not null) ? BarsHelper.CreateItemsControlContainer(templateSelector, this, item!) : null) ?? base.CreateContainerForItemOverride(item, index, recycleKey);
		}

		/// <inheritdoc/>
		protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
		{
			BarsHelper.BindToCommonPropertiesFromParentElement(container, this);
			base.PrepareContainerForItemOverride(container, item, index);
		}

		/// <inheritdoc/>
		protected override void ClearContainerForItemOverride(Control container)
		{
			BarsHelper.ClearCommonParentElementPropertyBindings(container);
			base.ClearContainerForItemOverride(container);
		}

		/// <summary>
		/// Gets the orientation of items in the <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar" />.
		/// </summary>
		/// <value>
		/// A <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.Orientation" /> enumeration value indicating
		/// the orientation of the items.  The default value is <see cref="F:Avalonia.Layout.Orientation.Horizontal" />.
		/// </value>
		public Orientation Orientation => this.GetValue(OrientationProperty);

		/// <summary>
		/// Opens the context menu for the specified UI element.
		/// </summary>
		/// <param name="sourceObj">The bar context menu source.</param>
		/// <returns> A value indicating whether the <see cref="T:Avalonia.Controls.ContextMenu" /> should be opened. </returns>
		public bool OpenContextMenuForElement(Control sourceObj)
		{
			if (!BarControlService.GetAllowContextMenu(sourceObj) || (this.ContextMenu is not { } contextMenu))
				return false;
			contextMenu.Open(sourceObj);
			return true;
		}
	}
}
