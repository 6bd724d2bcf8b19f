namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System;
using System.Linq;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.LogicalTree;
using global::Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;

/// <summary>
/// Provides the base class of the bar controls that show their items in a popup, which opens when the control is clicked.
/// </summary>
[TemplatePart("PART_Popup", typeof(Popup))]
[TemplatePart("PART_PopupToggle", typeof(Control))]
[PseudoClasses(":open")]
public class BarPopupButtonBase : ItemsControl {

	private Popup? popup;

	/// <summary>Identifies the <see cref="HasLabel"/> property.</summary>
	public static readonly StyledProperty<bool> HasLabelProperty = BarControlService.HasLabelProperty.AddOwner<BarPopupButtonBase>();

	/// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
	public static readonly StyledProperty<bool> IsOpenProperty = AvaloniaProperty.Register<BarPopupButtonBase, bool>(nameof(IsOpen));

	/// <summary>Identifies the <see cref="KeyTipText"/> property.</summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarPopupButtonBase>();

	/// <summary>Identifies the <see cref="Label"/> property.</summary>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarPopupButtonBase>();

	/// <summary>Identifies the <see cref="Opening"/> routed event.</summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> OpeningEvent = RoutedEvent.Register<BarPopupButtonBase, CancelRoutedEventArgs>(nameof(Opening), RoutingStrategies.Bubble);

	/// <summary>Identifies the <see cref="Opened"/> routed event.</summary>
	public static readonly RoutedEvent<RoutedEventArgs> OpenedEvent = RoutedEvent.Register<BarPopupButtonBase, RoutedEventArgs>(nameof(Opened), RoutingStrategies.Bubble);

	/// <summary>Identifies the <see cref="Closed"/> routed event.</summary>
	public static readonly RoutedEvent<RoutedEventArgs> ClosedEvent = RoutedEvent.Register<BarPopupButtonBase, RoutedEventArgs>(nameof(Closed), RoutingStrategies.Bubble);

	static BarPopupButtonBase() {
		FocusableProperty.OverrideDefaultValue<BarPopupButtonBase>(true);
		IsOpenProperty.Changed.AddClassHandler<BarPopupButtonBase>((x, e) => x.PseudoClasses.SetWorkaround(":open", x.IsOpen));
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarPopupButtonBase>((x, e) => x.OnKeyTipInvoked(e), RoutingStrategies.Bubble | RoutingStrategies.Direct);
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarPopupButtonBase>((x, e) => x.OnKeyTipOpening(e), RoutingStrategies.Bubble | RoutingStrategies.Direct);
	}

	#region Properties

	/// <summary>
	/// Gets whether a non-empty <see cref="Label"/> is set.
	/// </summary>
	public bool HasLabel => this.GetValue(HasLabelProperty);

	/// <summary>
	/// Gets whether the popup is open.
	/// </summary>
	public bool IsOpen => this.GetValue(IsOpenProperty);

	/// <summary>
	/// Gets or sets the key tip text.
	/// </summary>
	public string? KeyTipText {
		get => this.GetValue(KeyTipTextProperty);
		set => this.SetValue(KeyTipTextProperty, value);
	}

	/// <summary>
	/// Gets or sets the label.
	/// </summary>
	public string? Label {
		get => this.GetValue(LabelProperty);
		set => this.SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Gets the maximum height of the popup content.
	/// </summary>
	protected virtual double MaxPopupHeight => double.PositiveInfinity;

	/// <summary>
	/// Gets the minimum width of the popup content.
	/// </summary>
	protected virtual double MinPopupWidth => 0;

	/// <summary>
	/// Gets or sets the minimum width that the popup takes to match the gallery that owns the control.
	/// </summary>
	internal double ParentGalleryMinWidth { get; set; }

	/// <summary>
	/// Gets the popup of the template.
	/// </summary>
	internal Popup? Popup {
		get => this.popup;
		private set {
			if (this.popup is { } oldPopup)
				oldPopup.Closed -= this.OnPopupClosed;
			this.popup = value;
			if (value is not null)
				value.Closed += this.OnPopupClosed;
		}
	}

	/// <summary>
	/// Gets the part of the template that toggles the popup.
	/// </summary>
	internal Control? PopupToggle { get; private set; }

	/// <summary>
	/// Gets or sets whether the popup was opened with the keyboard.
	/// </summary>
	internal bool WasPopupOpenedWithKeyboard { get; set; }

	#endregion

	#region Events

	/// <summary>
	/// Occurs before the popup opens; a handler may cancel the opening.
	/// </summary>
	public event EventHandler<CancelRoutedEventArgs>? Opening {
		add => this.AddHandler(OpeningEvent, value);
		remove => this.RemoveHandler(OpeningEvent, value);
	}

	/// <summary>
	/// Occurs after the popup opened.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? Opened {
		add => this.AddHandler(OpenedEvent, value);
		remove => this.RemoveHandler(OpenedEvent, value);
	}

	/// <summary>
	/// Occurs after the popup closed.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? Closed {
		add => this.AddHandler(ClosedEvent, value);
		remove => this.RemoveHandler(ClosedEvent, value);
	}

	#endregion

	#region Methods

	/// <summary>
	/// Closes the popup.
	/// </summary>
	public void Close() {
		if (!this.IsOpen)
			return;
		this.SetCurrentValue(IsOpenProperty, false);

		// Focus that was within the popup returns to the control
		var hadFocusWithin = this.Popup?.Child?.IsKeyboardFocusWithin == true;
		if (this.Popup is { IsOpen: true } openPopup)
			openPopup.Close();
		if (hadFocusWithin)
			this.Focus(NavigationMethod.Tab);
		this.OnClosed(new RoutedEventArgs(ClosedEvent, this));
	}

	/// <summary>
	/// Opens the popup, unless a handler of <see cref="Opening"/> or the root bar control refuses it.
	/// </summary>
	public void Open() {
		if (this.IsOpen || !this.IsEffectivelyEnabled)
			return;

		var e = new CancelRoutedEventArgs(OpeningEvent, this);
		this.OnOpening(e);
		if (e.Cancel || (BarControlService.GetRootBarControl(this)?.NotifyMenuOpening(this) == false))
			return;

		this.UpdatePopupPlacement();
		this.UpdatePopupSizeLimits();
		this.SetCurrentValue(IsOpenProperty, true);
		if (this.Popup is { } targetPopup)
			targetPopup.Open();

		// A popup opened with the keyboard takes the focus to its first item
		if (this.WasPopupOpenedWithKeyboard && (this.ItemsPanelRoot is { } panel))
			KeyboardNavigationHelper.GetNext(null, NavigationDirection.First, panel)?.Focus(NavigationMethod.Tab);
		this.OnOpened(new RoutedEventArgs(OpenedEvent, this));
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		this.Popup = e.NameScope.Find<Popup>("PART_Popup");
		this.PopupToggle = e.NameScope.Find<Control>("PART_PopupToggle");
	}

	/// <summary>
	/// Called when the control was clicked, once the click opened or closed the popup.
	/// </summary>
	protected virtual void OnClick() {
	}

	/// <summary>
	/// Raises the <see cref="Closed"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnClosed(RoutedEventArgs e) {
		this.WasPopupOpenedWithKeyboard = false;
		this.RaiseEvent(e);
		(ControlAutomationPeer.FromElement(this) as BarPopupButtonBaseAutomationPeer)?.RaiseExpandCollapseStatePropertyChangedAutomationEvent(false);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer() => new BarPopupButtonBaseAutomationPeer(this);

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e) {
		base.OnKeyDown(e);
		if (e.Handled)
			return;

		var isOpenKey = (e.Key is Key.Enter or Key.Space) || ((e.Key == Key.Down) && e.KeyModifiers.HasFlag(KeyModifiers.Alt));
		if (isOpenKey && !this.IsOpen) {
			this.WasPopupOpenedWithKeyboard = true;
			this.Open();
			e.Handled = true;
		}
		else if ((e.Key == Key.Escape) && this.IsOpen) {
			this.Close();
			this.Focus(NavigationMethod.Tab);
			e.Handled = true;
		}
		else if ((e.Key == Key.Enter) && this.IsOpen && (e.Source is MenuItem { HasSubMenu: false, IsEffectivelyEnabled: true } menuItem)) {
			// A menu item of the popup is invoked with the keyboard as with the pointer
			menuItem.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));
			e.Handled = true;
		}
	}

	/// <summary>
	/// Opens the popup when the key tip of the control is invoked; the key tips of the popup's content form the next scope.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		if (e.Source != this)
			return;
		this.WasPopupOpenedWithKeyboard = true;
		this.Open();
		e.Handled = true;
		e.TargetScope = this.Popup?.Child;
		e.PopScopeAction = () => {
			this.Close();
			this.Focus(NavigationMethod.Tab);
		};
	}

	/// <summary>
	/// Called before the key tip of the control opens.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
	}

	/// <summary>
	/// Raises the <see cref="Opened"/> event.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnOpened(RoutedEventArgs e) {
		this.RaiseEvent(e);
		(ControlAutomationPeer.FromElement(this) as BarPopupButtonBaseAutomationPeer)?.RaiseExpandCollapseStatePropertyChangedAutomationEvent(true);
	}

	/// <summary>
	/// Raises the <see cref="Opening"/> event.
	/// </summary>
	/// <param name="e">The event data; setting its <c>Cancel</c> cancels the opening.</param>
	protected virtual void OnOpening(CancelRoutedEventArgs e) {
		this.RaiseEvent(e);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		base.OnPointerPressed(e);

		// Presses within the popup, which bubble up from its items, are theirs
		if (e.Handled || !e.GetCurrentPoint(this).Properties.IsLeftButtonPressed || (e.Source is not Visual source) || !this.IsVisualAncestorOf(source) && (source != this))
			return;
		if ((this.PopupToggle is { } toggle) && !e.IsPointerOver(toggle))
			return;

		this.SetFocusForPopupTogglePointerPressed();
		if (this.IsOpen)
			this.Close();
		else
			this.Open();
		this.OnClick();
		e.Handled = true;
	}

	/// <summary>
	/// Sets the focus when the pointer presses the part that toggles the popup.
	/// </summary>
	/// <returns><see langword="true"/> if the focus was set; otherwise, <see langword="false"/>.</returns>
	protected virtual bool SetFocusForPopupTogglePointerPressed() => this.Focus(NavigationMethod.Pointer);

	/// <summary>
	/// Places the popup below the control.
	/// </summary>
	protected virtual void UpdatePopupPlacement() {
		if (this.Popup is { } targetPopup)
			targetPopup.PlacementTarget ??= this;
	}

	/// <summary>
	/// Applies the size limits of the popup content: the minimum width (at least that of the gallery that owns the control), which a resizable
	/// content host passes on to its galleries, and the maximum height.
	/// </summary>
	private void UpdatePopupSizeLimits() {
		if (this.Popup?.Child is Control child) {
			var minWidth = Math.Max(this.MinPopupWidth, this.ParentGalleryMinWidth);
			if (child.GetLogicalDescendants().OfType<ResizablePopupContentHost>().FirstOrDefault() is { } contentHost)
				contentHost.RequestedMinWidth = minWidth;
			else
				child.MinWidth = minWidth;
			child.MaxHeight = this.MaxPopupHeight;
		}
	}

	private void OnPopupClosed(object? sender, EventArgs e) => this.Close();

	#endregion

}
