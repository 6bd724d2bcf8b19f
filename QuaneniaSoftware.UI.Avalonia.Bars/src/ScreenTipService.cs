/*
 * Owns the ScreenTipHeader and ScreenTipFooter attached properties and routes ToolTip.Tip values
 * through ScreenTipProvider. ConfigureScreenTipProperties overrides ToolTip metadata for a control
 * type, so that every Tip value there passes through CoerceToolTipPropertyValue. Changes to header
 * or footer, and template application, request that coercion again. Current is a per-thread
 * singleton. UpdateCurrentScreenTip records the open tip and moves a tunnelling KeyDown handler
 * onto the target's top level, so a key press hides the tip. PlaceScreenTip positions the popup
 * beside menu items, or below other targets and clear of any enclosing bar popup.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Diagnostics;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	public class ScreenTipService
	{
		private TopLevel? _keyDownTopLevel;

		/// <summary>
		/// Each thread lazily gets its own instance through Current, so state set on one UI thread
		/// is invisible to others.
		/// </summary>
		[ThreadStatic]
		private static ScreenTipService? _current;

		private ScreenTipProvider? _screenTipProvider;

		/// <summary>Identifies the ScreenTipFooter attached property.</summary>
		public static readonly AttachedProperty<object?> ScreenTipFooterProperty;

		/// <summary>Identifies the ScreenTipHeader attached property.</summary>
		public static readonly AttachedProperty<object?> ScreenTipHeaderProperty;

		private EventHandler<CancelRoutedEventArgs>? _toolTipOpening;

		private ScreenTip? _currentScreenTip;

		static ScreenTipService()
		{
			ScreenTipFooterProperty = AvaloniaProperty.RegisterAttached<Visual, object?>("ScreenTipFooter", typeof(ScreenTipService), null, inherits: false, BindingMode.OneWay, null, null);
			ScreenTipHeaderProperty = AvaloniaProperty.RegisterAttached<Visual, object?>("ScreenTipHeader", typeof(ScreenTipService), null, inherits: false, BindingMode.OneWay, null, null);
			ScreenTipFooterProperty.Changed.AddClassHandler<Visual>(OnContentPropertyChanged);
			ScreenTipHeaderProperty.Changed.AddClassHandler<Visual>(OnContentPropertyChanged);
			// The class handler forwards every control's ToolTipOpening to the Current instance of
			// the thread that raises it.
			ToolTip.ToolTipOpeningEvent.AddClassHandler<Control>((control, e) => Current.OnToolTipOpening(e), RoutingStrategies.Direct | RoutingStrategies.Bubble);
		}

		/// <summary>
		/// Keeps at most one KeyDown subscription. The handler is detached from the old top level
		/// before it is attached to the new one. An unchanged top level returns early to avoid
		/// subscribing twice. Tunnel routing sees keys before descendants can handle them.
		/// </summary>
		private void SetKeyDownTopLevel(TopLevel? topLevel)
		{
			if (this._keyDownTopLevel == topLevel)
			{
				return;
			}
			if (this._keyDownTopLevel != null)
			{
				this._keyDownTopLevel.RemoveHandler(InputElement.KeyDownEvent, this.Interaction_InputReceived);
			}
			this._keyDownTopLevel = topLevel;
			if (this._keyDownTopLevel != null)
			{
				this._keyDownTopLevel.AddHandler(InputElement.KeyDownEvent, this.Interaction_InputReceived, RoutingStrategies.Tunnel, handledEventsToo: false);
			}
		}

		/// <summary>Configures the default values for screen tip properties.</summary>
		/// <typeparam name="T"> A <see cref="T:Avalonia.Controls.Control" /> type. </typeparam>
		internal static void ConfigureScreenTipProperties<T>() where T : Control
		{
			// Menu items wait 2000 ms before showing and other controls 900 ms, with 1000 ms
			// between consecutive tips. Tips also show on disabled controls and use custom
			// placement.
			bool isMenuItem = typeof(MenuItem).IsAssignableFrom(typeof(T));
			ToolTip.BetweenShowDelayProperty.OverrideMetadata<T>(new StyledPropertyMetadata<int>(1000));
			ToolTip.ShowDelayProperty.OverrideMetadata<T>(new StyledPropertyMetadata<int>(isMenuItem ? 2000 : 900));
			ToolTip.ShowOnDisabledProperty.OverrideMetadata<T>(new StyledPropertyMetadata<bool>(true));
			ToolTip.TipProperty.OverrideMetadata<T>(new StyledPropertyMetadata<object?>(default(Optional<object?>), BindingMode.Default, CoerceToolTipPropertyValue));
			ToolTip.CustomPopupPlacementCallbackProperty.OverrideDefaultValue<T>(PlaceScreenTip);
			ToolTip.PlacementProperty.OverrideDefaultValue<T>(PlacementMode.Custom);
			// Coercion runs again after the template is applied, so the Tip is recomputed once the
			// templated control exists.
			TemplatedControl.TemplateAppliedEvent.AddClassHandler<T>((control, e) => RequestCoerceToolTipPropertyValue(control), RoutingStrategies.Direct | RoutingStrategies.Bubble);
		}

		/// <summary>Called to coerce the value of the <see cref="P:Avalonia.Controls.ToolTip.Tip" /> attached property on elements using the <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Bars.ScreenTipService" />.</summary>
		/// <param name="obj">The <see cref="T:Avalonia.AvaloniaObject" /> on which the property is being coerced.</param>
		/// <param name="value">The value being coerced.</param>
		/// <returns>The coerced value.</returns>
		internal static object? CoerceToolTipPropertyValue(AvaloniaObject obj, object? value)
		{
			// Existing ToolTip values pass through untouched. Any other value, including null, is
			// replaced by a ScreenTip when the provider builds one, and is otherwise kept as is.
			// Returning null when IsToolTipEnabled is false hides the tip.
			if (!(value is ToolTip) && Current.ScreenTipProvider.CreateScreenTipUsingContent(obj, value) is object screenTip)
			{
				value = screenTip;
			}
			if (!Current.ScreenTipProvider.IsToolTipEnabled(obj, value))
			{
				return null;
			}
			return value;
		}

		/// <summary>
		/// Picks the visual the tip should sit clear of. That is the root bar control ancestor, or
		/// else, for non-gallery items that have a root bar control, the nearest ShadowChrome
		/// ancestor. Quick access toolbar items get none.
		/// </summary>
		private static Visual? GetOpenPopupVisual(Visual targetElement)
		{
			if (BarControlService.GetIsInRibbonQuickAccessToolBar(targetElement))
			{
				return null;
			}
			IRootBarControl? rootBarControlVisualAncestor = BarsHelper.GetRootBarControlVisualAncestor(targetElement);
			if (rootBarControlVisualAncestor != null)
			{
				return rootBarControlVisualAncestor as Visual;
			}
			if (!(targetElement is BarGalleryItem) && BarControlService.GetRootBarControl(targetElement) != null)
			{
				ShadowChrome? ancestorOfType = targetElement.FindAncestorOfType<ShadowChrome>(false);
				if (ancestorOfType != null)
				{
					return ancestorOfType;
				}
			}
			return null;
		}

		private static void OnContentPropertyChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e)
		{
			RequestCoerceToolTipPropertyValue(obj);
		}

		/// <summary>
		/// The opening event is forwarded only when the source's Tip is a ScreenTip, so plain
		/// tooltips are ignored.
		/// </summary>
		private void OnToolTipOpening(CancelRoutedEventArgs e)
		{
			if (e.Source is Control source && ToolTip.GetTip(source) is ScreenTip)
			{
				this._toolTipOpening?.Invoke(source, e);
			}
		}

		/// <summary>
		/// Any key press hides the popup host of the recorded current tip, if one is set.
		/// </summary>
		private void Interaction_InputReceived(object? sender, KeyEventArgs e)
		{
			IPopupHostProvider? popupHostProvider = this.CurrentScreenTip;
			if (popupHostProvider != null)
			{
				popupHostProvider.PopupHost?.Hide();
			}
		}

		/// <summary>Requests that the <see cref="P:Avalonia.Controls.ToolTip.Tip" /> attached property on the specified <see cref="T:Avalonia.AvaloniaObject" /> be coerced.</summary>
		/// <param name="obj">The <see cref="T:Avalonia.AvaloniaObject" /> on which the property should be coerced.</param>
		internal static void RequestCoerceToolTipPropertyValue(AvaloniaObject obj)
		{
			obj.CoerceValue(ToolTip.TipProperty);
		}

		internal ScreenTipProvider ScreenTipProvider => this._screenTipProvider ?? (this._screenTipProvider = new ScreenTipProvider());

		/// <summary>
		/// Calling with no target detaches the key handler, because GetTopLevel yields null.
		/// Calling with no tip clears the current tip.
		/// </summary>
		internal void UpdateCurrentScreenTip(ScreenTip? screenTip = null, Control? targetControl = null)
		{
			TopLevel? topLevel = TopLevel.GetTopLevel(targetControl);
			this.SetKeyDownTopLevel(topLevel);
			this.CurrentScreenTip = screenTip;
		}

		public static ScreenTipService Current => _current ?? (_current = new ScreenTipService());

		/// <summary>Gets the current open screen tip.</summary>
		/// <value>The current open screen tip.</value>
		public ScreenTip? CurrentScreenTip
		{
			get
			{
				return this._currentScreenTip;
			}
			private set
			{
				this._currentScreenTip = value;
			}
		}

		public static void PlaceScreenTip(CustomPopupPlacement placement)
		{
			// Without a submenu, the tip opens to the right of the item. With a submenu, it opens
			// to the left, anchored at TopLeft, and FlipX moves it if there is no room. The offset
			// is half a scaled unit, taken away from the item.
			if (placement.Target is MenuItem menuItem)
			{
				placement.Anchor = (menuItem.HasSubMenu ? PopupAnchor.TopLeft : PopupAnchor.TopRight);
				placement.Gravity = (menuItem.HasSubMenu ? PopupGravity.BottomLeft : PopupGravity.BottomRight);
				placement.ConstraintAdjustment = PopupPositionerConstraintAdjustment.FlipX;
				placement.Offset = new Point((menuItem.HasSubMenu ? -1 : 1) * LayoutSettings.Instance.ScaleDouble(0.5), 0.0);
				return;
			}
			// Default placement is below the target's left edge, flipping above when it does not
			// fit.
			placement.Anchor = PopupAnchor.BottomLeft;
			placement.ConstraintAdjustment = PopupPositionerConstraintAdjustment.FlipY;
			placement.Gravity = PopupGravity.BottomRight;
			Visual? openPopupVisual = GetOpenPopupVisual(placement.Target);
			if (openPopupVisual != null)
			{
				TopLevel? topLevel = TopLevel.GetTopLevel(openPopupVisual);
				if (topLevel != null)
				{
					Matrix? transform = openPopupVisual.TransformToVisual(topLevel);
					if (transform.HasValue)
					{
						// The popup's bounds are converted to top-level coordinates and unioned
						// with the target's anchor rectangle.
						Rect rect = new Rect(openPopupVisual.Bounds.Size).TransformToAABB(transform.Value);
						Rect rect2 = placement.AnchorRectangle.Union(rect);
						// For a vertical popup, the anchor is widened to span the whole popup, so
						// the tip opens beside it at TopRight and can flip left. Otherwise, the
						// anchor is stretched vertically so the tip appears below the popup.
						if (openPopupVisual is IOrientedElement orientedElement && orientedElement.Orientation == Orientation.Vertical)
						{
							placement.AnchorRectangle = new Rect(rect2.X, placement.AnchorRectangle.Y, rect2.Width, placement.AnchorRectangle.Height);
							placement.Anchor = PopupAnchor.TopRight;
							placement.ConstraintAdjustment = PopupPositionerConstraintAdjustment.FlipX;
						}
						else
						{
							placement.AnchorRectangle = new Rect(placement.AnchorRectangle.X, rect2.Y, placement.AnchorRectangle.Width, rect2.Height);
						}
					}
				}
			}
			// The tip shifts left by the left thickness that ShadowChrome reports for these
			// arguments, and down by half a scaled unit.
			Thickness shadowThickness = ShadowChrome.GetShadowThickness(270.0, 4);
			placement.Offset = new Point(-shadowThickness.Left, LayoutSettings.Instance.ScaleDouble(0.5));
		}

		public static object? GetScreenTipFooter(AvaloniaObject obj) => obj.GetValue(ScreenTipFooterProperty);

		public static object? GetScreenTipHeader(AvaloniaObject obj) => obj.GetValue(ScreenTipHeaderProperty);

		/// <summary>Sets the footer of the screen tip of the specified object.</summary>
		public static void SetScreenTipFooter(AvaloniaObject obj, object? value) => obj.SetValue(ScreenTipFooterProperty, value);
	}
}
