namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using System.Windows.Input;
using QuaneniaSoftware.UI.Avalonia.Input;
using global::Avalonia.Controls.Templates;
using global::Avalonia.LogicalTree;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Data;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using System;
using System.ComponentModel;
using System.Linq;

/// <summary>
/// Represents a menu item contained within a menu or RibbonControl.
/// </summary>
[ToolboxItem(false)]
[PseudoClasses(":variant-medium", ":variant-large")]
[PseudoClasses(":has-description")]
[PseudoClasses(":checked", ":unchecked")]
[TemplatePart("PART_Popup", typeof(Popup))]
public partial class BarMenuItem : MenuItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel
{
	private bool isCheckable;

	/// <summary>The screen point at which the pointer last moved over a menu item.</summary>
	private static PixelPoint? lastPointerMovePoint;

	/// <summary>Whether the pointer entered this item without moving, as when its menu opened under the resting pointer.</summary>
	private bool isPointerEnteredAtRest;

	/// <summary>
	/// Identifies the CanCloneToRibbonQuickAccessToolBar dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarMenuItem>(new StyledPropertyMetadata<bool>(true));

	/// <summary>
	/// Identifies the CanEffectivelyExecute dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanEffectivelyExecuteProperty = AvaloniaProperty.Register<BarMenuItem, bool>(nameof(CanEffectivelyExecute), true, defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the CanEffectivelyOpenPopup dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanEffectivelyOpenPopupProperty = AvaloniaProperty.Register<BarMenuItem, bool>(nameof(CanEffectivelyOpenPopup), true, defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the Description dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<BarMenuItem, string?>(nameof(Description), null);

	/// <summary>
	/// Identifies the IsCheckable dependency property.
	/// </summary>
	public static readonly DirectProperty<BarMenuItem, bool> IsCheckableProperty = AvaloniaProperty.RegisterDirect<BarMenuItem, bool>(nameof(IsCheckable),o => o.IsCheckable, defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the IsInputGestureTextVisible dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsInputGestureTextVisibleProperty = BarControlService.IsInputGestureTextVisibleProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the Key attached property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the KeyTipText dependency property.
	/// </summary>
	/// <remarks>Underlying value type is <see cref="String" /> and default value is `null`.</remarks>
	public static readonly StyledProperty<string?> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the Label (or title) dependency property.
	/// </summary>
	/// <remarks>Underlying value type is <see cref="String" /> and default value is `null`.</remarks>
	public static readonly StyledProperty<string?> LabelProperty = BarControlService.LabelProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the LargeIcon dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the PopupOpeningCommand dependency property.
	/// </summary>
	public static readonly StyledProperty<ICommand?> PopupOpeningCommandProperty = AvaloniaProperty.Register<BarMenuItem, ICommand?>(nameof(PopupOpeningCommand), null, enableDataValidation: true);

	/// <summary>
	/// Identifies the ScreenTipFooter dependency property.
	/// </summary>
	/// <remarks>Underlying value type is <see cref="Object" /> and default value is `null`.</remarks>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the ScreenTipHeader dependency property.
	/// </summary>
	/// <remarks>Underlying value type is <see cref="Object" /> and default value is `null`.</remarks>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the SmallIcon dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the Title dependency property.
	/// </summary>
	/// <remarks>Underlying value type is <see cref="String" /> and default value is `null`.</remarks>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<BarMenuItem>();

	/// <summary>
	/// Identifies the UseLargeSize dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> UseLargeSizeProperty = AvaloniaProperty.Register<BarMenuItem, bool>(nameof(UseLargeSize), false);

	/// <summary>
	/// Identifies the IsCheckedChanged routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsCheckedChangedEvent = RoutedEvent.Register<BarMenuItem, RoutedEventArgs>("IsCheckedChanged", RoutingStrategies.Bubble);

	/// <summary>
	/// Identifies the SubmenuOpening routed event.
	/// </summary>
	public static readonly RoutedEvent<CancelRoutedEventArgs> SubmenuOpeningEvent = RoutedEvent.Register<BarMenuItem, CancelRoutedEventArgs>("SubmenuOpening", RoutingStrategies.Bubble);

	/// <summary>
	/// Initializes the <see cref="BarMenuItem"/> class.
	/// </summary>
	static BarMenuItem()
	{
		// Every attempt to open the submenu passes through CoerceSubMenuOpen, which can veto it
		// and keep the value false.
		IsSubMenuOpenProperty.OverrideMetadata<BarMenuItem>(new StyledPropertyMetadata<bool>(coerce: CoerceSubMenuOpen));
		// Submenu items are laid out by BarMenuPanel unless a style or template supplies another
		// panel.
		ItemsPanelProperty.OverrideDefaultValue(typeof(BarMenuItem), new FuncTemplate<Panel?>(() => new BarMenuPanel()));

		BarControlService.IsLabelVisibleProperty.OverrideDefaultValue(typeof(BarMenuItem), true);
		BarControlService.IsMenuControlProperty.OverrideDefaultValue(typeof(BarMenuItem), true);
		BarControlService.IsMenuItemHostProperty.OverrideDefaultValue(typeof(BarMenuItem), true);

		// Any change of Command re-subscribes CanExecuteChanged and recomputes the effective
		// enabled state.
		CommandProperty.Changed.AddClassHandler<BarMenuItem>(static (x, e) =>
		{
			x.OnCommandPropertyChanged(e);
		});
		DescriptionProperty.Changed.AddClassHandler<BarMenuItem>(static (x, _) => x.UpdatePseudoClasses());
		IsCheckedProperty.Changed.AddClassHandler<BarMenuItem>(static (x, _) => x.OnIsCheckedPropertyChanged());
		PopupOpeningCommandProperty.Changed.AddClassHandler<BarMenuItem>(static (x, e) =>
		{
			x.OnPopupOpeningCommandPropertyChanged(e);
		});
		ToggleTypeProperty.Changed.AddClassHandler<BarMenuItem>(static (x, _) => x.OnToggleTypePropertyChanged());
		UseLargeSizeProperty.Changed.AddClassHandler<BarMenuItem>(static (x, _) => x.UpdatePseudoClasses());

		ScreenTipService.ConfigureScreenTipProperties<BarMenuItem>();
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarMenuItem>((x, e) =>
			x.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarMenuItem>((x, e) =>
			x.OnKeyTipOpening(e));
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuItem"/> class.
	/// </summary>
	public BarMenuItem()
	{
		// Runs before any property setup.
		QuaneniaSoftware.Properties.Bars.AssemblyInfo.Instance.ValidateLicense(this);

		// Ensure the Key dependency property is coerced
		CoerceValue(KeyProperty);

		// Keep the attached IsChecked property in sync with the IsChecked property
		this.BindToProperty(BarControlService.IsCheckedProperty, this, IsCheckedProperty, BindingMode.TwoWay);

		// Class handlers fire only on change, so IsCheckable is first derived from the ToggleType
		// default here.
		OnToggleTypePropertyChanged();

		// Sets the initial pseudo-classes, e.g. :unchecked and :variant-medium, before any
		// property has changed.
		UpdatePseudoClasses();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarMenuItem"/> class.
	/// </summary>
	/// <param name="label">The label to display.</param>
	public BarMenuItem(string label) : this()
	{
		Label = label;
	}

	/// <summary>
	/// Coerces the value of the IsSubMenuOpen property, attempting to open the popup when it is being opened.
	/// </summary>
	/// <param name="obj">The object whose value is coerced.</param>
	/// <param name="value">The value to coerce.</param>
	/// <returns>The coerced value.</returns>
	private static bool CoerceSubMenuOpen(AvaloniaObject obj, bool value)
	{
		// Only a closed-to-open transition is checked; closing, or setting true while already
		// open, is never vetoed.
		if (value && obj is BarMenuItem menuItem && !menuItem.IsSubMenuOpen)
		{
			// OpenPopup runs the PopupOpeningCommand and raises SubmenuOpening, so these side
			// effects happen during coercion.
			if (!menuItem.CanEffectivelyOpenPopup || !menuItem.OpenPopup())
				return false;
		}

		return value;
	}

	/// <summary>
	/// Clears the container for the item.
	/// </summary>
	/// <param name="container">The container.</param>
	protected override void ClearContainerForItemOverride(Control container)
	{
		// Removes the parent bindings added in PrepareContainerForItemOverride before the base
		// class clears the container.
		BarsHelper.ClearCommonParentElementPropertyBindings(container);

		base.ClearContainerForItemOverride(container);
	}

	/// <summary>
	/// Creates or identifies the element that is used to display the given item.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key.</param>
	/// <returns>
	/// The container for the item.
	/// </returns>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
	{
		// Get the current ItemContainerTemplateSelector if set
		var templateSelector = BarControlService.GetItemContainerTemplateSelector(this);

		// Create a container to host an IMenuItemHost object in the correct Bars environment control
		var container = BarMenuControlWrapper.WrapContainer(templateSelector != null ? BarsHelper.CreateItemsControlContainer(templateSelector, this, item) : null);
		// Fallback order: a container from the template selector, then a wrapper for the item,
		// then the base MenuItem container.
		return container
			?? BarMenuControlWrapper.WrapItem(item)
			?? base.CreateContainerForItemOverride(item, index, recycleKey);
	}

	/// <summary>
	/// Gets the description.
	/// </summary>
	/// <value>The description.</value>
	public string? Description => GetValue(DescriptionProperty);

	/// <summary>
	/// Gets a value indicating whether the item is checkable.
	/// </summary>
	/// <value>
	/// 	<c>true</c> if the item is checkable; otherwise, <c>false</c>.
	/// </value>
	public bool IsCheckable
	{
		get => this.isCheckable;
		// SetAndRaise raises a change notification only when the value actually differs.
		private set => SetAndRaise(IsCheckableProperty, ref this.isCheckable, value);
	}

	/// <summary>
	/// Gets whether the control is effectively enabled for user interaction.
	/// </summary>
	protected override bool IsEnabledCore => IsEnabled && (CanEffectivelyExecute || CanEffectivelyOpenPopup);
		
	/// <summary>
	/// Sets the value of the Key attached property for a control.
	/// </summary>
	/// <value>The value used to set the Key attached property.</value>
	public string? Key
	{
		set => SetValue(KeyProperty, value);
	}

	/// <summary>
	/// Gets or sets the label (or title) of the control.
	/// </summary>
	/// <value>The label of the control.</value>
	public string? Label
	{
		get => GetValue(LabelProperty);
		set => SetValue(LabelProperty, value);
	}

	/// <summary>
	/// Returns a value that indicates whether the specified item needs a container.
	/// </summary>
	/// <param name="item">The item.</param>
	/// <param name="index">The index of the item.</param>
	/// <param name="recycleKey">The recycle key.</param>
	/// <returns>
	/// <c>true</c> if the item needs a container; otherwise, <c>false</c>.
	/// </returns>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		// Menu controls are their own containers
		if (!base.NeedsContainerOverride(item, index, out _)
			|| (item is AvaloniaObject obj && BarControlService.GetIsMenuControl(obj)))
		{
			// Items the base does not need to wrap, and items marked as menu controls such as
			// BarMenuHeading and BarMenuSeparator, are used as their own containers.
			recycleKey = null;
			return false;
		}

		recycleKey = DefaultRecycleKey;
		return true;
	}
		
	/// <summary>
	/// Invoked when a template is applied.
	/// </summary>
	/// <param name="e">A <see cref="TemplateAppliedEventArgs" /> instance containing the event data.</param>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		Popup = e.NameScope.Get<Popup>("PART_Popup");
	}

	/// <summary>
	/// Called when the control is added to a rooted logical tree.
	/// </summary>
	/// <param name="e">The <see cref="LogicalTreeAttachmentEventArgs">event</see>.</param>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e)
	{
		base.OnAttachedToLogicalTree(e);

		// Only update's Enabled if an interacting property is set
		var hasAChangedItemThatRequiresUpdate = false;

		// Subscriptions made here are balanced by OnDetachedFromLogicalTree. The property-changed
		// handlers only subscribe while attached, so a command set before attaching is first
		// hooked up here.
		if (Command != null)
		{
			hasAChangedItemThatRequiresUpdate = true;
			Command.CanExecuteChanged += OnCommandCanExecuteChanged;
		}

		if (PopupOpeningCommand != null)
		{
			hasAChangedItemThatRequiresUpdate = true;
			PopupOpeningCommand.CanExecuteChanged += OnCommandCanExecuteChanged;
		}

		// With no command set, the enabled properties keep whatever values they already have.
		if (hasAChangedItemThatRequiresUpdate)
			UpdateEnabledProperties();
	}

	/// <summary>
	/// Invoked when a click occurs on the Menu.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnClick(RoutedEventArgs e)
	{
		// Toggles only when the item is checkable and CanExplicitlyToggleOnClick allows it.
		if (IsCheckable && this.CanExplicitlyToggleOnClick)
			Toggle();

		// Focus moves only when the click will close the menu: the item does not stay open and has
		// no submenu. This happens before base.OnClick runs.
		if (!StaysOpenOnClick && !HasSubMenu)
		{
			BarsHelper.GetRootPopupAnchorInvocationFocusBehavior(this, out var root, out var focusBehavior);

			switch (focusBehavior)
			{
				// Other focus behaviors leave focus where it is.
				case InvocationFocusBehavior.Self:
					root?.Focus();
					break;
				case InvocationFocusBehavior.Default:
					BarsFocusManager.RestoreFocusToMainFocusScope(this);
					break;
			}
		}

		base.OnClick(e);
	}

	/// <summary>
	/// Called when the CanExecuteChanged event of a command is raised.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">The event data.</param>
	private void OnCommandCanExecuteChanged(object? sender, EventArgs e)
	{
		UpdateEnabledProperties();
	}

	/// <summary>
	/// Called when the <see cref="MenuItem.Command">Command</see> property changes.
	/// </summary>
	/// <param name="e">The event data.</param>
	private void OnCommandPropertyChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// Detached items do not subscribe, which keeps subscriptions paired with detach. The
		// enabled state is still recomputed below.
		if (((ILogical)this).IsAttachedToLogicalTree)
		{
			var (oldCommand, newCommand) = e.GetOldAndNewValue<ICommand?>();

			if (oldCommand != null)
				oldCommand.CanExecuteChanged -= OnCommandCanExecuteChanged;

			if (newCommand != null)
				newCommand.CanExecuteChanged += OnCommandCanExecuteChanged;
		}

		UpdateEnabledProperties();
	}

	/// <summary>
	/// Returns a new instance of BarMenuItemAutomationPeer to represent this menu item.
	/// </summary>
	/// <returns>
	/// An automation peer for this <see cref="BarMenuItem" />.
	/// </returns>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new BarMenuItemAutomationPeer(this);

	/// <summary>
	/// Called when the control is removed from a rooted logical tree.
	/// </summary>
	/// <param name="e">The <see cref="LogicalTreeAttachmentEventArgs">event</see>.</param>
	protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e)
	{
		base.OnDetachedFromLogicalTree(e);

		// Unsubscribes from the commands currently set, mirroring OnAttachedToLogicalTree.
		if (Command != null)
			Command.CanExecuteChanged -= OnCommandCanExecuteChanged;

		if (PopupOpeningCommand != null)
			PopupOpeningCommand.CanExecuteChanged -= OnCommandCanExecuteChanged;
	}

	/// <summary>
	/// Called when the <see cref="MenuItem.IsChecked">IsChecked</see> property changes.
	/// </summary>
	private void OnIsCheckedPropertyChanged()
	{
		UpdatePseudoClasses();
		// Raises IsCheckedChanged after the pseudo-classes reflect the new state.
		OnIsCheckedChanged();
	}

	/// <summary>
	/// Called when the <see cref="IsCheckedChangedEvent"/> routed event is raised.
	/// </summary>
	protected virtual void OnIsCheckedChanged()
	{
		var e = new RoutedEventArgs(IsCheckedChangedEvent, this);
		RaiseEvent(e);
	}

	/// <summary>
	/// Called when the pointer enters the item; a submenu that opens under the resting pointer (by the keyboard, where an item was last clicked)
	/// keeps the item that the keyboard chose until the pointer moves.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnPointerEntered(PointerEventArgs e)
	{
		isPointerEnteredAtRest = this.PointToScreen(e.GetPosition(this)) == lastPointerMovePoint;
		if (!isPointerEnteredAtRest)
			base.OnPointerEntered(e);
	}

	/// <summary>
	/// Called when the pointer moves over the item; the first move over an item entered at rest selects it, as an entry does.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected override void OnPointerMoved(PointerEventArgs e)
	{
		var point = this.PointToScreen(e.GetPosition(this));
		if (isPointerEnteredAtRest && (point != lastPointerMovePoint))
		{
			isPointerEnteredAtRest = false;
			base.OnPointerEntered(e);
		}
		lastPointerMovePoint = point;
		base.OnPointerMoved(e);
	}

	/// <summary>
	/// Called when a key is pressed.
	/// </summary>
	/// <param name="e">A <see cref="KeyEventArgs" /> instance containing the event data.</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);

		// Keys that bubble up from the items of the submenu are theirs
		if (e.Handled || (e.Source != this))
			return;

		// Runs only when the base handler left the key unhandled.
		if (e.Key is global::Avalonia.Input.Key.Enter or global::Avalonia.Input.Key.Space)
		{
			// Space on a top-level item is left to the base class.
			if (IsTopLevel && e.Key == global::Avalonia.Input.Key.Space)
				return;

			// Enter or Space on an item whose submenu is open closes the submenu and keeps focus
			// on this item.
			if (IsSubMenuOpen)
			{
				IsSelected = false;
				Focus(NavigationMethod.Pointer);
				Close();
				e.Handled = true;
			}
		}
	}

	/// <summary>
	/// Invoked when the <see cref="KeyTipService.KeyTipInvokedEvent" /> routed event occurs.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		// The key tip event bubbles, so only the item that owns the tip handles it.
		if (ReferenceEquals(e.Source, this))
		{
			e.Handled = true;

			if (HasSubMenu)
			{
				// Open the submenu
				OpenSubmenuCore(true);

				// Scope to the submenu content
				e.TargetScope = Popup?.Child;
				// When the key tip scope is left, the submenu closes and focus returns to this
				// item. TargetScope is null if the template has no popup.
				e.PopScopeAction = () => {
					IsSubMenuOpen = false;
					Focus();
					};
			}
			else
			{
				// Set the restore focus flag
				e.CanRestoreFocus = true;

				// Execute click instead (note there is no child walk since the logical child elements of the MenuItem will also receive the RoutedEvent);
				// a menu checks its items only when they are clicked, so the item checks itself
				this.isInvokedByKeyTip = true;
				OnClick(new RoutedEventArgs(ClickEvent, this));
				this.isInvokedByKeyTip = false;
			}
		}
	}

	/// <summary>
	/// Invoked when the <see cref="KeyTipService.KeyTipOpeningEvent" /> routed event occurs.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		// Top-level items place the tip centered below themselves. Nested items place it on the
		// left, shifted by the fixed offsets.
		if (ReferenceEquals(e.Source, this))
		{
			if (IsTopLevel)
			{
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipCenterAtTargetCenter;
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
				e.VerticalOffset = -4;
			}
			else
			{
				e.HorizontalAlignment = KeyTipHorizontalAlignment.KeyTipRightAtTargetLeft;
				e.HorizontalOffset = 28;
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipCenterAtTargetBottom;
				e.VerticalOffset = -4;
			}
		}
	}

	/// <summary>
	/// Called when the <see cref="PopupOpeningCommand"/> property changes.
	/// </summary>
	/// <param name="e">The event data.</param>
	private void OnPopupOpeningCommandPropertyChanged(AvaloniaPropertyChangedEventArgs e)
	{
		// Same subscription rules as OnCommandPropertyChanged, applied to the popup opening
		// command.
		if (((ILogical)this).IsAttachedToLogicalTree)
		{
			var (oldCommand, newCommand) = e.GetOldAndNewValue<ICommand?>();

			if (oldCommand != null)
				oldCommand.CanExecuteChanged -= OnCommandCanExecuteChanged;

			if (newCommand != null)
				newCommand.CanExecuteChanged += OnCommandCanExecuteChanged;
		}

		UpdateEnabledProperties();
	}

	/// <summary>
	/// Invoked when the <see cref="SubmenuOpeningEvent"/> routed event occurs.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnSubmenuOpening(CancelRoutedEventArgs e)
	{
		RaiseEvent(e);

		// Focus moves into the submenu only when no handler marked the event handled and there are
		// items to focus.
		if (!e.Handled && HasSubMenu && Items.Any())
		{
			// Attempt to move focus to submenu content if it does not already have focus
			if (Popup is { Child: { } popupChild } && !popupChild.IsKeyboardFocusWithin)
				KeyboardNavigationHelper.GetNext(popupChild, NavigationDirection.First, popupChild)?.Focus();
		}
	}

	/// <summary>
	/// Called when the <see cref="MenuItem.ToggleType">ToggleType</see> property changes.
	/// </summary>
	private void OnToggleTypePropertyChanged()
	{
		// Any ToggleType other than None makes the item checkable.
		IsCheckable = ToggleType != MenuItemToggleType.None;
	}

	/// <summary>
	/// Gets the command that is executed when the popup is opening.
	/// </summary>
	/// <value>The command that is executed when the popup is opening.</value>
	public ICommand? PopupOpeningCommand => GetValue(PopupOpeningCommandProperty);

	/// <summary>
	/// Prepares the specified element to display the specified item.
	/// </summary>
	/// <param name="container">The element that is used to display the specified item.</param>
	/// <param name="item">The item to display.</param>
	/// <param name="index">The index of the item in the items control.</param>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		// The container is validated before it is bound to this item's common properties.
		BarsHelper.ValidateContainerForMenuContext(container);
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this);

		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Toggles the value of the <see cref="MenuItem.IsChecked">IsChecked</see> property to its opposite state.
	/// </summary>
	protected virtual void Toggle()
	{
		// SetCurrentValue changes the value without removing a binding on IsChecked.
		SetCurrentValue(IsCheckedProperty, !IsChecked);
	}

	/// <summary>
	/// Returns a <see cref="String" /> that represents this instance.
	/// </summary>
	/// <returns>A <see cref="String" /> that represents this instance.</returns>
	public override string ToString() => GetType().FullName + "[Label='" + Label + "']";

	/// <summary>
	/// Updates the pseudo-classes to match the current run-time state.
	/// </summary>
	private void UpdatePseudoClasses()
	{
		// Each pair of pseudo-classes is set so that exactly one member is active.
		PseudoClasses.SetWorkaround(":has-description", !String.IsNullOrEmpty(Description));

		var useLargeSize = UseLargeSize;
		PseudoClasses.SetWorkaround(":variant-medium", !useLargeSize);
		PseudoClasses.SetWorkaround(":variant-large", useLargeSize);

		var isChecked = IsChecked;
		PseudoClasses.SetWorkaround(":checked", isChecked);
		PseudoClasses.SetWorkaround(":unchecked", !isChecked);
	}

	/// <summary>
	/// Updates the control to match the current actionable state.
	/// </summary>
	protected virtual void UpdateEnabledProperties()
	{
		if (HasSubMenu)
		{
			// With a submenu, the command's CanExecute decides whether it opens.
			// PopupOpeningCommand takes precedence over Command.
			var popupOpeningCommand = PopupOpeningCommand ?? Command;

			// When a SubMenu exists and a command exists, disable the command as interaction is not performed that way
			CanEffectivelyExecute = false;

			// Popup may be opened if there is a SubMenu, a command to potentially execute, and whether the command can open the popup if applicable
			CanEffectivelyOpenPopup = (popupOpeningCommand == null || CommandHelper.CanExecute(popupOpeningCommand, this.CommandParameter)) && HasSubMenu;
		}
		else
		{
			var command = Command;
			// Without a submenu: a null Command counts as executable. A command whose CanExecute
			// is false disables the item through IsEnabledCore, because the popup cannot open
			// either.
			switch (command)
			{
				// Can only execute if the command allows
				case null:
				case not null when CommandHelper.CanExecute(command, this.CommandParameter):
					CanEffectivelyExecute = true;
					break;
				default:
					CanEffectivelyExecute = false;
					break;
			}

			// Popup may never be directly opened by interacting with the menu item without a SubMenu set
			CanEffectivelyOpenPopup = false;
		}
	}

	/// <summary>
	/// Gets a value indicating whether the large size is used.
	/// </summary>
	/// <value><c>true</c> if the large size is used; otherwise, <c>false</c>.</value>
	public bool UseLargeSize => GetValue(UseLargeSizeProperty);
}
