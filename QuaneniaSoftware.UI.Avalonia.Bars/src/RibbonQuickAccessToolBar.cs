/*
 * Runs a ribbon quick access toolbar as an items control that always lays items out horizontally
 * and can overflow into a panel from its template. The static constructor registers its
 * properties, coerces IsVisible against the owning ribbon's backstage state, and wires change
 * handlers that keep IsOverflowed and item variant sizes current. Each generated item container
 * gets bindings to this toolbar's shared properties and a Small or Medium variant size from
 * GetInlineItemsVariantSize. That size is recomputed for all children when AllowLabels or Location
 * changes. OnApplyTemplate finds the template parts, and their setters move the common-property
 * bindings from the old part instances to the new ones.
 */
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Data;
using Avalonia.Layout;
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	[TemplatePart("PART_OverflowPanel", typeof(RibbonQuickAccessToolBarOverflowPanel))]
	[TemplatePart("PART_OverflowCustomizeButton", typeof(RibbonQuickAccessToolBarCustomizeButton))]
	[TemplatePart("PART_InlineCustomizeButton", typeof(RibbonQuickAccessToolBarCustomizeButton))]
	[TemplatePart("PART_InlineOverflowButton", typeof(RibbonQuickAccessToolBarOverflowButton))]
	public class RibbonQuickAccessToolBar : global::Avalonia.Controls.ItemsControl, IOverflowingBarItemsControl, IOverflowingItemsControl, IOrientedElement
	{
		public static readonly StyledProperty<bool> AllowLabelsProperty;
		public static readonly StyledProperty<IList> CommonItemsProperty;
		public static readonly StyledProperty<string> CustomizeButtonKeyTipTextProperty;
		public static readonly StyledProperty<object> CustomizeButtonToolTipProperty;
		public static readonly StyledProperty<bool> IsCustomizeButtonVisibleProperty;
		public static readonly StyledProperty<bool> IsInWindowTitleBarProperty;
		public static readonly StyledProperty<bool> IsOverflowedProperty;
		public static readonly StyledProperty<string> KeyTipTextPrefixProperty;
		public static readonly StyledProperty<RibbonQuickAccessToolBarLocation> LocationProperty;
		public static readonly StyledProperty<string> OverflowButtonKeyTipTextProperty;
		public static readonly StyledProperty<object> OverflowButtonToolTipProperty;
		private RibbonQuickAccessToolBarCustomizeButton inlineCustomizeButton;
		private RibbonQuickAccessToolBarOverflowButton inlineOverflowButton;
		private OverflowingItemsControlOverflowPanel overflowPanel;
		private RibbonQuickAccessToolBarCustomizeButton overflowPanelCustomizeButton;
		private readonly Dictionary<string, HashSet<IDisposable>> templatePartChildPropertyBindingDisposablesDictionary = new Dictionary<string, HashSet<IDisposable>>();
		static RibbonQuickAccessToolBar()
		{
			AllowLabelsProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, bool>("AllowLabels", false, false, BindingMode.OneWay, null, null, false);
			CommonItemsProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, IList>("CommonItems", null, false, BindingMode.OneWay, null, null, false);
			CustomizeButtonKeyTipTextProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, string>("CustomizeButtonKeyTipText", "00", false, BindingMode.OneWay, null, null, false);
			CustomizeButtonToolTipProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, object>("CustomizeButtonToolTip", null, false, BindingMode.OneWay, null, null, false);
			IsCustomizeButtonVisibleProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, bool>("IsCustomizeButtonVisible", true, false, BindingMode.OneWay, null, null, false);
			// Shares the BarControlService property through AddOwner instead of registering a
			// separate one, so both refer to the same property.
			IsInWindowTitleBarProperty = BarControlService.IsInWindowTitleBarProperty.AddOwner<RibbonQuickAccessToolBar>(null);
			IsOverflowedProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, bool>("IsOverflowed", false, false, BindingMode.OneWay, null, null, false);
			KeyTipTextPrefixProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, string>("KeyTipTextPrefix", null, false, BindingMode.OneWay, null, null, false);
			LocationProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, RibbonQuickAccessToolBarLocation>("Location", RibbonQuickAccessToolBarLocation.Below, false, BindingMode.OneWay, null, null, false);
			OverflowButtonKeyTipTextProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, string>("OverflowButtonKeyTipText", "00", false, BindingMode.OneWay, null, null, false);
			OverflowButtonToolTipProperty = AvaloniaProperty.Register<RibbonQuickAccessToolBar, object>("OverflowButtonToolTip", null, false, BindingMode.OneWay, null, null, false);
			// Coerces IsVisible to false only when all of these hold: a Ribbon is found, its
			// backstage is open, this instance is that ribbon's quick access toolbar, the toolbar
			// is shown above in the title bar, and the backstage asks for it to be hidden. In any
			// other case the requested value passes through unchanged.
			Visual.IsVisibleProperty.OverrideMetadata<RibbonQuickAccessToolBar>(new StyledPropertyMetadata<bool>(default(Optional<bool>), BindingMode.Default, (global::Avalonia.AvaloniaObject targetObject, bool inputValue) => {
				RibbonQuickAccessToolBar ribbonQuickAccessToolBar = (RibbonQuickAccessToolBar)targetObject;
				Ribbon ribbon = ribbonQuickAccessToolBar.Ribbon;
				if (ribbon?.IsBackstageOpen == true)
				{
					if (object.ReferenceEquals(ribbon.QuickAccessToolBar, ribbonQuickAccessToolBar))
					{
						if (ribbon.IsQuickAccessToolBarVisibleAboveInTitleBar)
						{
							if (ribbon.Backstage?.ShouldHideQuickAccessToolBarWhenOpen == true)
							{
								return false;
							}
						}
					}
				}
				return inputValue;
			}, false));
			// Turns the panel's overflowed item count into a flag whenever it changes on this
			// toolbar. For example, a count of 3 sets IsOverflowed to true, and a count of 0 sets
			// it back to false.
			QuaneniaSoftware.UI.Avalonia.Controls.Primitives.OverflowingItemsControlPanelBase.OverflowedItemCountProperty.Changed.AddClassHandler<RibbonQuickAccessToolBar>((x, e) => {
				x.IsOverflowed = e.GetNewValue<int>() > 0;
			});
			RibbonQuickAccessToolBar.AllowLabelsProperty.Changed.AddClassHandler<RibbonQuickAccessToolBar>((x, _) => {
				x.AllowLabelsPropertyChanged();
			});
			RibbonQuickAccessToolBar.LocationProperty.Changed.AddClassHandler<RibbonQuickAccessToolBar>((x, _) => {
				x.LocationPropertyChanged();
			});
		}
		public RibbonQuickAccessToolBar()
		{
			// Sets a fresh collection as the local value for each instance, so CommonItems does
			// not stay at its registered default of null.
			CommonItems = new global::System.Collections.ObjectModel.ObservableCollection<object>();
			// Marks the toolbar itself, and PrepareContainerForItemOverride later binds this same
			// property onto every item container.
			BarControlService.SetIsInRibbonQuickAccessToolBar(this, true);
		}
		Orientation IOrientedElement.Orientation
		{
			get
			{
				// Fixed at horizontal; this toolbar has no vertical layout.
				return Orientation.Horizontal;
			}
		}
		bool IOverflowingBarItemsControl.IsOverflowed
		{
			get
			{
				return this.IsOverflowed;
			}
		}
		double IOverflowingBarItemsControl.ItemSpacing
		{
			get
			{
				// Fixed spacing, in device-independent units, that the overflow logic uses between
				// items.
				return 2.0;
			}
		}
		bool IOverflowingItemsControl.CanOverflow
		{
			get
			{
				// Overflow is always allowed, so items that don't fit can move into OverflowPanel.
				return true;
			}
		}
		global::Avalonia.Controls.Panel IOverflowingItemsControl.OverflowPanel
		{
			get
			{
				return this.OverflowPanel;
			}
		}
		/// <summary>
		/// Returns Medium only when labels are allowed, the target implements IVariantSizeItem and
		/// supports Medium, and the toolbar is Below; otherwise it returns Small. For example, with
		/// AllowLabels true and Location set to something other than Below, the result is Small
		/// even for items that support Medium.
		/// </summary>
		private VariantSize GetInlineItemsVariantSize(global::Avalonia.AvaloniaObject targetObject)
		{
			if (this.AllowLabels)
			{
				IVariantSizeItem variantSizeItem = targetObject as IVariantSizeItem;
				if (variantSizeItem != null)
				{
					if (variantSizeItem.IsVariantSizeSupported(null, VariantSize.Medium))
					{
						if (this.Location == RibbonQuickAccessToolBarLocation.Below)
						{
							return VariantSize.Medium;
						}
					}
				}
			}
			return VariantSize.Small;
		}
		internal RibbonQuickAccessToolBarCustomizeButton InlineCustomizeButton
		{
			get
			{
				return this.inlineCustomizeButton;
			}
			// Clears the common-property bindings from the previously found button before binding
			// the new one. Without this, a template reapply would leave the old part bound to this
			// toolbar.
			private set
			{
				if (this.inlineCustomizeButton != value)
				{
					if (this.inlineCustomizeButton != null)
						BarsHelper.ClearCommonParentElementPropertyBindings(this.inlineCustomizeButton);
					this.inlineCustomizeButton = value;
					if (this.inlineCustomizeButton != null)
						BarsHelper.BindToCommonPropertiesFromParentElement(this.inlineCustomizeButton, this);
				}
			}
		}
		internal RibbonQuickAccessToolBarOverflowButton InlineOverflowButton
		{
			get
			{
				return this.inlineOverflowButton;
			}
			private set
			{
				if (this.inlineOverflowButton != value)
				{
					if (this.inlineOverflowButton != null)
						BarsHelper.ClearCommonParentElementPropertyBindings(this.inlineOverflowButton);
					this.inlineOverflowButton = value;
					if (this.inlineOverflowButton != null)
						BarsHelper.BindToCommonPropertiesFromParentElement(this.inlineOverflowButton, this);
				}
			}
		}
		private void AllowLabelsPropertyChanged()
		{
			// Skips the refresh when not Below, because GetInlineItemsVariantSize returns Small
			// for any other location whatever AllowLabels is, so the sizes cannot change.
			if (this.Location == RibbonQuickAccessToolBarLocation.Below)
			{
				UpdateInlineVariantSize();
			}
		}
		protected override AutomationPeer OnCreateAutomationPeer()
		{
			return new RibbonQuickAccessToolBarAutomationPeer(this);
		}
		private void LocationPropertyChanged()
		{
			// Always refreshes, since moving to or from Below can switch items between Small and
			// Medium when AllowLabels is true.
			UpdateInlineVariantSize();
		}
		private RibbonQuickAccessToolBarCustomizeButton OverflowPanelCustomizeButton
		{
			set
			{
				if (this.overflowPanelCustomizeButton != value)
				{
					if (this.overflowPanelCustomizeButton != null)
						BarsHelper.ClearCommonParentElementPropertyBindings(this.overflowPanelCustomizeButton);
					this.overflowPanelCustomizeButton = value;
					if (this.overflowPanelCustomizeButton != null)
						BarsHelper.BindToCommonPropertiesFromParentElement(this.overflowPanelCustomizeButton, this);
				}
			}
		}
		internal OverflowingItemsControlOverflowPanel OverflowPanel
		{
			get
			{
				return this.overflowPanel;
			}
			// Only stores the panel; unlike the button parts, it gets no common-property bindings.
			private set
			{
				this.overflowPanel = value;
			}
		}
		internal Ribbon Ribbon
		{
			get
			{
				// Evaluates to null when the root bar control is not a Ribbon, which makes the
				// IsVisible coercion pass the requested value through.
				return BarControlService.GetRootBarControl(this) as Ribbon;
			}
		}
		private void UpdateInlineVariantSize()
		{
			// Recomputes the variant size separately for each child control, because support for
			// Medium depends on each item.
			BarsHelper.TransferPropertyValueToItemsControlChildren<global::Avalonia.Controls.Control>(this, BarControlService.VariantSizeProperty, control => GetInlineItemsVariantSize(control));
		}
		public bool AllowLabels
		{
			get
			{
				return this.GetValue<bool>(RibbonQuickAccessToolBar.AllowLabelsProperty);
			}
		}
		protected override void ClearContainerForItemOverride(global::Avalonia.Controls.Control container)
		{
			// Removes the same three bindings that PrepareContainerForItemOverride adds, before
			// the base class recycles or discards the container.
			BarsHelper.ClearCommonParentElementPropertyBindings(container, BarControlService.IsInRibbonQuickAccessToolBarProperty, BarControlService.IsInWindowTitleBarProperty, ThemeProperties.IsActiveProperty);
			base.ClearContainerForItemOverride(container);
		}
		public IList CommonItems
		{
			set
			{
				base.SetValue<IList>(RibbonQuickAccessToolBar.CommonItemsProperty, value, BindingPriority.LocalValue);
			}
		}
		protected override global::Avalonia.Controls.Control CreateContainerForItemOverride(object item, int index, object recycleKey)
		{
			QuaneniaSoftware.UI.Avalonia.Controls.Templates.IItemContainerTemplateSelector itemContainerTemplateSelector = BarControlService.GetItemContainerTemplateSelector(this);
			// Asks the item container template selector for a container only when one is set on
			// this toolbar. If there is no selector, or it yields null, the base ItemsControl
			// creates the container.
			global::Avalonia.Controls.Control container = (itemContainerTemplateSelector == null) ? null : BarsHelper.CreateItemsControlContainer(itemContainerTemplateSelector, this, item);
			return container ?? base.CreateContainerForItemOverride(item, index, recycleKey);
		}
		public string CustomizeButtonKeyTipText
		{
			get => this.GetValue(RibbonQuickAccessToolBar.CustomizeButtonKeyTipTextProperty);
			set => this.SetValue(RibbonQuickAccessToolBar.CustomizeButtonKeyTipTextProperty, value);
		}
		public object CustomizeButtonToolTip
		{
			get => this.GetValue(RibbonQuickAccessToolBar.CustomizeButtonToolTipProperty);
			set => this.SetValue(RibbonQuickAccessToolBar.CustomizeButtonToolTipProperty, value);
		}
		public string OverflowButtonKeyTipText
		{
			get => this.GetValue(RibbonQuickAccessToolBar.OverflowButtonKeyTipTextProperty);
			set => this.SetValue(RibbonQuickAccessToolBar.OverflowButtonKeyTipTextProperty, value);
		}
		public object OverflowButtonToolTip
		{
			get => this.GetValue(RibbonQuickAccessToolBar.OverflowButtonToolTipProperty);
			set => this.SetValue(RibbonQuickAccessToolBar.OverflowButtonToolTipProperty, value);
		}
		public bool IsCustomizeButtonVisible
		{
			get
			{
				return this.GetValue<bool>(RibbonQuickAccessToolBar.IsCustomizeButtonVisibleProperty);
			}
		}
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey)
		{
			bool result;
			// Items that are already visuals serve as their own container, with no recycle key.
			// Any other item gets the default recycle key and a generated container.
			if (item is global::Avalonia.Visual)
			{
				recycleKey = null;
				result = false;
			}
			else
			{
				recycleKey = global::Avalonia.Controls.ItemsControl.DefaultRecycleKey;
				result = true;
			}
			return result;
		}
		public bool IsOverflowed
		{
			get
			{
				return this.GetValue<bool>(RibbonQuickAccessToolBar.IsOverflowedProperty);
			}
			private set
			{
				// Set only from the overflowed-count class handler, as a local value.
				base.SetValue<bool>(RibbonQuickAccessToolBar.IsOverflowedProperty, value, BindingPriority.LocalValue);
			}
		}
		public string KeyTipTextPrefix
		{
			get
			{
				return this.GetValue<string>(RibbonQuickAccessToolBar.KeyTipTextPrefixProperty);
			}
		}
		public RibbonQuickAccessToolBarLocation Location
		{
			get
			{
				return this.GetValue<RibbonQuickAccessToolBarLocation>(RibbonQuickAccessToolBar.LocationProperty);
			}
		}
		protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			// Find returns null for a part the template lacks, and the setter then only clears the
			// bindings on the previous instance.
			this.InlineCustomizeButton = e.NameScope.Find<RibbonQuickAccessToolBarCustomizeButton>("PART_InlineCustomizeButton");
			this.InlineOverflowButton = e.NameScope.Find<RibbonQuickAccessToolBarOverflowButton>("PART_InlineOverflowButton");
			this.OverflowPanelCustomizeButton = e.NameScope.Find<RibbonQuickAccessToolBarCustomizeButton>("PART_OverflowCustomizeButton");
			this.OverflowPanel = e.NameScope.Find<RibbonQuickAccessToolBarOverflowPanel>("PART_OverflowPanel");
		}
		protected override void PrepareContainerForItemOverride(global::Avalonia.Controls.Control container, object item, int index)
		{
			// Binds the container to the toolbar's in-toolbar, title-bar and active-theme values
			// before the base preparation runs, so the item sees them during its own setup.
			BarsHelper.BindToCommonPropertiesFromParentElement(container, this, BarControlService.IsInRibbonQuickAccessToolBarProperty, BarControlService.IsInWindowTitleBarProperty, ThemeProperties.IsActiveProperty);
			// Gives each new container the variant size that matches the current AllowLabels and
			// Location, because the refresh in UpdateInlineVariantSize only reaches containers
			// that already exist.
			BarsHelper.TransferPropertyValueToControlChild<global::Avalonia.Controls.Control>(container, BarControlService.VariantSizeProperty, GetInlineItemsVariantSize(container));
			base.PrepareContainerForItemOverride(container, item, index);
		}
	}
}
