using System;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Input;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars {
	/// <summary>
	/// Represents an item within a <see cref="BarGallery"/> container.
	/// </summary>
	[global::Avalonia.Controls.Metadata.PseudoClasses(":highlighted", ":label-visible", ":pressed", ":selected")]
	[System.ComponentModel.ToolboxItem(false)]
	public class BarGalleryItem : ContentControl {

		/// <summary>
		/// Identifies the <see cref="HasHighlight"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> HasHighlightProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(nameof(HasHighlight));

		/// <summary>
		/// Identifies the <see cref="IsHighlighted"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsHighlightedProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(IsHighlighted),
			coerce: (b, c) => ((BarGalleryItem)b).HasHighlight ? true : c
		);

		/// <summary>
		/// Identifies the <see cref="IsPressed"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsPressedProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(nameof(IsPressed));

		/// <summary>
		/// Identifies the <see cref="IsSelected"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> IsSelectedProperty = SelectingItemsControl.IsSelectedProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the KeyTipText dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="Label"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the <see cref="LayoutBehavior"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<BarGalleryItemLayoutBehavior> LayoutBehaviorProperty =
			AvaloniaProperty.Register<BarGalleryItem, BarGalleryItemLayoutBehavior>(nameof(LayoutBehavior), BarGalleryItemLayoutBehavior.Default);

		/// <summary>
		/// Identifies the ScreenTipFooter dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the ScreenTipHeader dependency property.
		/// </summary>
		public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarGalleryItem>();

		/// <summary>
		/// Identifies the UseAccentedBorder dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> UseAccentedBorderProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			"UseAccentedBorder",
			coerce: (b, c) => ((BarGalleryItem)b).LayoutBehavior != BarGalleryItemLayoutBehavior.MenuItem ? c : false
		);

		/// <summary>
		/// Identifies the <see cref="UseMenuItemAppearance"/> dependency property.
		/// </summary>
		public static readonly StyledProperty<bool> UseMenuItemAppearanceProperty = AvaloniaProperty.Register<BarGalleryItem, bool>(
			nameof(UseMenuItemAppearance),
			coerce: (b, c) => ((BarGalleryItem)b).LayoutBehavior != BarGalleryItemLayoutBehavior.MenuItem ? c : true
		);

		/// <summary>
		/// Static constructor.
		/// </summary>
		static BarGalleryItem() {
			FocusableProperty.OverrideDefaultValue(typeof(BarGalleryItem), defaultValue: true);

			AffectsMeasure<BarGalleryItem>(LayoutBehaviorProperty);

			// HasHighlightProperty
			HasHighlightProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.OnHasHighlightChanged(e));

			// IsHighlightedProperty
			IsHighlightedProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// IsPressedProperty
			IsPressedProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// IsSelectedProperty
			IsSelectedProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// LayoutBehaviorProperty
			LayoutBehaviorProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.OnLayoutBehaviorChanged(e));

			// UseMenuItemAppearanceProperty
			UseMenuItemAppearanceProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// IsLabelVisibleProperty
			BarControlService.IsLabelVisibleProperty.Changed.AddClassHandler<BarGalleryItem>((x, e) => x.UpdatePseudoClasses());

			// Configure screen tip services
			ScreenTipService.ConfigureScreenTipProperties<BarGalleryItem>();

			// KeyTip events
			KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarGalleryItem>(OnKeyTipInvoked);
			KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarGalleryItem>(OnKeyTipOpening);
		}

		/// <summary>
		/// Attempts to close any open <see cref="BarComboBox"/> that is an ancestor.
		/// </summary>
		/// <returns><c>true</c> if the event was handled; otherwise, <c>false</c>.</returns>
		private bool AttemptClosePopupBarComboBox() {
			var barComboBox = this.GetAncestorBarComboBox();
			if (barComboBox != null) {
				if (barComboBox.IsPopupOpen) {
					barComboBox.Focus(NavigationMethod.Pointer);
					barComboBox.SetCurrentValue(BarComboBox.IsPopupOpenProperty, false);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the ancestor <see cref="BarComboBox"/> if one exists; otherwise, <c>null</c>.
		/// </summary>
		/// <returns>The ancestor <see cref="BarComboBox"/> if one exists; otherwise, <c>null</c>.</returns>
		private BarComboBox? GetAncestorBarComboBox() {
			if (this.Gallery is BarMenuGallery menuGallery) {
				if (menuGallery.FindAncestorOfType<ItemsPresenter>(false) is ItemsPresenter itemPresenter) {
					if (itemPresenter.TemplatedParent is BarComboBoxDropDownButton dropDownBottom) {
						if (dropDownBottom.TemplatedParent is BarComboBox barComboBox) {
							return barComboBox;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Called when the <see cref="HasHighlightProperty"/> property value has changed.
		/// </summary>
		/// <param name="e">A <see cref="AvaloniaPropertyChangedEventArgs"/>the event data.</param>
		private void OnHasHighlightChanged(AvaloniaPropertyChangedEventArgs e) {
			this.CoerceValue(IsHighlightedProperty);
			this.Gallery?.UpdateHighlightedItem(this, true.Equals(e.NewValue));
		}

		/// <summary>
		/// Called when the <see cref="LayoutBehaviorProperty"/> property value has changed.
		/// </summary>
		/// <param name="e">A <see cref="AvaloniaPropertyChangedEventArgs"/>the event data.</param>
		private void OnLayoutBehaviorChanged(AvaloniaPropertyChangedEventArgs e) {
			this.CoerceValue(UseAccentedBorderProperty);
			this.CoerceValue(UseMenuItemAppearanceProperty);
		}

		/// <summary>
		/// Handles the event.
		/// </summary>
		/// <param name="sender">The object where the handled routed event is attached.</param>
		/// <param name="e">The event data associated with the event.</param>
		static void OnKeyTipInvoked(object? sender, RoutedEventArgs e) => (sender as BarGalleryItem)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);

		/// <summary>
		/// Handles the event.
		/// </summary>
		/// <param name="sender">The object where the handled routed event is attached.</param>
		/// <param name="e">The event data associated with the event.</param>
		static void OnKeyTipOpening(object? sender, RoutedEventArgs e) => (sender as BarGalleryItem)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);

		/// <summary>
		/// Gets the gallery parent.
		/// </summary>
		/// <value>A <see cref="BarGalleryBase"/> that specifies the gallery parent.</value>
		private BarGalleryBase? Gallery => ItemsControl.ItemsControlFromItemContainer(this) as BarGalleryBase;

		/// <summary>
		/// Performs the default click action.
		/// </summary>
		private void PerformClick() {
			var gallery = this.Gallery;
			if (gallery?.StaysOpenOnClick ?? false) {
				AttemptClosePopupBarComboBox();
			}
			else {
				InvocationFocusBehavior focusBehavior = InvocationFocusBehavior.Default;
				Control? focusElement = null;
				if (gallery is RibbonGallery ribbonGallery) {
					focusBehavior = ribbonGallery.InvocationFocusBehavior;
					focusElement = ribbonGallery.MoreButton;
				}
				else {
					BarsHelper.GetRootPopupAnchorInvocationFocusBehavior(this, out focusElement, out focusBehavior);
				}

				switch (focusBehavior) {
					case InvocationFocusBehavior.Default:
						BarsFocusManager.RestoreFocusToMainFocusScope(this);
						break;

					case InvocationFocusBehavior.Self:
						if (this.AttemptClosePopupBarComboBox() == false) {
							focusElement?.Focus();
						}
						break;
				}
			}

			// Notify owning gallery of the item click
			gallery?.NotifyItemClick(this);
		}

		/// <summary>
		/// Updates the pseudo-class states.
		/// </summary>
		private void UpdatePseudoClasses() {
			PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":highlighted", this.IsHighlighted);
			PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":label-visible", this.UseMenuItemAppearance || BarControlService.GetIsLabelVisible(this));
			PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":pressed", this.IsPressed);
			PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":selected", this.IsSelected);
		}

		/// <summary>
		/// Gets or sets a value indicating whether this gallery item has highlight.
		/// </summary>
		/// <value>
		/// <c>true</c> if this item has highlight; otherwise, <c>false</c>.
		/// </value>
		public bool HasHighlight {
			get => this.GetValue(HasHighlightProperty);
			internal set => SetValue(HasHighlightProperty, value);
		}

		/// <summary>
		/// Gets a value indicating whether this item is highlighted.
		/// </summary>
		/// <value>
		/// <c>true</c> if this item is highlighted; otherwise, <c>false</c>.
		/// </value>
		public bool IsHighlighted => this.GetValue(IsHighlightedProperty);

		/// <summary>
		/// Gets a value indicating whether this item is pressed.
		/// </summary>
		/// <value>
		/// <c>true</c> if this item is pressed; otherwise, <c>false</c>.
		/// </value>
		public bool IsPressed {
			get => this.GetValue(IsPressedProperty);
			private set => SetValue(IsPressedProperty, value);
		}

		/// <summary>
		/// Gets a value indicating whether this item is selected.
		/// </summary>
		/// <value>
		/// <c>true</c> if this item is selected; otherwise, <c>false</c>.
		/// </value>
		public bool IsSelected => this.GetValue(IsSelectedProperty);

		/// <summary>
		/// Gets the label.
		/// </summary>
		/// <value>The label.</value>
		public string? Label => this.GetValue(LabelProperty);

		/// <summary>
		/// Gets the layout behavior for the item.
		/// </summary>
		/// <value>
		/// A value indicating the layout behavior for the item.
		/// </value>
		public BarGalleryItemLayoutBehavior LayoutBehavior => this.GetValue(LayoutBehaviorProperty);

		/// <summary>
		/// Returns a new AutomationPeer implementation specific to the <see cref="BarGalleryItem"/> type.
		/// </summary>
		/// <returns>
		/// The new <see cref="BarGalleryItemAutomationPeer"/> for this control.
		/// </returns>
		protected override AutomationPeer OnCreateAutomationPeer() =>
			new BarGalleryItemAutomationPeer(this);

		/// <summary>
		/// Called when this element gets focus.
		/// </summary>
		/// <param name="e">A <see cref="GotFocusEventArgs"/> that contains the event data.</param>
		protected override void OnGotFocus(GotFocusEventArgs e) {
			base.OnGotFocus(e);
			this.HasHighlight = true;
		}

		/// <summary>
		/// Called before the <see cref="InputElement.KeyDown"/> event occurs.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e) {
			if (e.Handled == false) {
				if (e.Source == this) {
					switch (e.Key) {
						case Key.Enter:
							e.Handled = true;
							this.PerformClick();
							break;

						case Key.Space:
							if (!e.KeyModifiers.HasFlag(KeyModifiers.Alt)) {
								this.IsPressed = true;
								e.Handled = true;
							}
							break;
					}
				}
			}
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Raises the <see cref="KeyTipService.KeyTipInvokedEvent"/> attached routed event.
		/// </summary>
		/// <param name="e">A <see cref="KeyTipInvokedEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
			if (e.Source == this) {
				e.Handled = true;
				e.CanRestoreFocus = true;
				this.PerformClick();
			}
		}

		/// <summary>
		/// Raises the <see cref="KeyTipService.KeyTipOpeningEvent"/> attached routed event.
		/// </summary>
		/// <param name="e">A <see cref="KeyTipOpeningEventArgs"/> that contains the event data.</param>
		protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
			if (e.Source == this) {
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipLeftAtTargetLeft;
				e.HorizontalOffset = 16d; // Icon width total
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipBottomAtTargetBottom;
			}
		}

		/// <summary>
		/// Called before the <see cref="InputElement.KeyUp"/> event occurs.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyUp(KeyEventArgs e) {
			if (e.Source == this) {
				if (e.Key == Key.Space) {
					this.IsPressed = false;
					if (!e.KeyModifiers.HasFlag(KeyModifiers.Alt)) {
						e.Handled = true;
						this.PerformClick();
					}
				}
			}
			base.OnKeyUp(e);
		}

		/// <summary>
		/// Called when the control loses focus.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnLostFocus(RoutedEventArgs e) {
			base.OnLostFocus(e);
			if (e?.Source == this) {
				this.HasHighlight = false;
			}
		}

		/// <summary>
		/// Called when the element loses pointer capture.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e) {
			base.OnPointerCaptureLost(e);
			if (e.Source == this) {
				this.HasHighlight = false;
			}
		}

		/// <summary>
		/// Called when the pointer leaves the element.
		/// </summary>
		/// <param name="e">The pointer event args.</param>
		protected override void OnPointerExited(PointerEventArgs e) {
			this.HasHighlight = false;
			this.IsPressed = false;
			base.OnPointerExited(e);
		}

		/// <summary>
		/// Called when the pointer is moved over this element.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPointerMoved(PointerEventArgs e) {
			if (e.IsPointerOver(this)) {
				this.HasHighlight = true;
			}
			base.OnPointerMoved(e);
		}

		/// <summary>
		/// Called when the pointer is pressed over this element.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPointerPressed(PointerPressedEventArgs e) {
			if (e.Handled == false && this.Gallery != null && e.GetCurrentPoint(this).Properties.IsLeftButtonPressed) {
				this.IsPressed = true;
				e.Handled = true;
			}
			base.OnPointerPressed(e);
		}

		/// <summary>
		/// Called when the pointer is released over this element.
		/// </summary>
		/// <param name="e">The event data.</param>
		protected override void OnPointerReleased(PointerReleasedEventArgs e) {
			if (e.Handled == false) {
				if (this.IsPressed) {
					e.Handled = true;
					this.PerformClick();
				}
			}
			this.IsPressed = false;
			base.OnPointerReleased(e);
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>
		/// A string that represents the current object.
		/// </returns>
		public override string ToString() => this.GetType().FullName + "[Label='" + this.Label + "']";

		/// <summary>
		/// Gets a value indicating whether to use menu item appearance.
		/// </summary>
		/// <value>
		/// <c>true</c> to use menu item appearance; otherwise, <c>false</c> to use standard item appearance.
		/// </value>
		public bool UseMenuItemAppearance => this.GetValue(UseMenuItemAppearanceProperty);

	}
}
