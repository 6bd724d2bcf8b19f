using System;
using System.Runtime.CompilerServices;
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

		bool QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives.IOverflowingBarItemsControl.IsOverflowed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				throw new NotSupportedException("Linked away");
			}
		}

		bool QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IOverflowingItemsControl.CanOverflow => true;

		Panel QuaneniaSoftware.UI.Avalonia.Controls.Primitives.IOverflowingItemsControl.OverflowPanel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				throw new NotSupportedException("Linked away");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		Size IVariantSizeItemContainer.ApplyVariantSizing(Size availableSize)
		{
			throw new NotSupportedException("Linked away");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void InvalidateItemsHostPanelLayout()
		{
			throw new NotSupportedException("Linked away");
		}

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
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				throw new NotSupportedException("Linked away");
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				throw new NotSupportedException("Linked away");
			}
		}

		/// <summary>
		/// Gets a spacing value to use between each item.
		/// </summary>
		/// <value>
		/// A spacing value to use between each item.
		/// </value>
		public double ItemSpacing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				throw new NotSupportedException("Linked away");
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnOverflowedItemCountChanged(AvaloniaPropertyChangedEventArgs e)
		{
			throw new NotSupportedException("Linked away");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IRootBarControl.NotifyMenuOpening(BarMenuItem menuItem)
		{
			throw new NotSupportedException("Linked away");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		bool IRootBarControl.NotifyMenuOpening(BarPopupButtonBase popupButton)
		{
			throw new NotSupportedException("Linked away");
		}

		/// <summary>
		/// Gets the orientation of items in the <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar" />.
		/// </summary>
		/// <value>
		/// A <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Bars.StandaloneToolBar.Orientation" /> enumeration value indicating
		/// the orientation of the items.  The default value is <see cref="F:Avalonia.Layout.Orientation.Horizontal" />.
		/// </value>
		public Orientation Orientation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				throw new NotSupportedException("Linked away");
			}
		}

		/// <summary>
		/// Opens the context menu for the specified UI element.
		/// </summary>
		/// <param name="sourceObj">The bar context menu source.</param>
		/// <returns> A value indicating whether the <see cref="T:Avalonia.Controls.ContextMenu" /> should be opened. </returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OpenContextMenuForElement(Control sourceObj)
		{
			throw new NotSupportedException("Linked away");
		}
	}
}
