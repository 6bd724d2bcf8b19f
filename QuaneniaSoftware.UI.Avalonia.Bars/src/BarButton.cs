using System;
using Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using UiAutomation = Avalonia.Automation;
using UiBase = Avalonia;
using UiCoreProperties = QuaneniaSoftware.Properties.Bars.AssemblyInfo;
using UiControls = Avalonia.Controls;
using UiData = Avalonia.Data;
using UiInput = Avalonia.Input;
using UiInteractive = Avalonia.Interactivity;
using UiLayout = Avalonia.Layout;
using UiMarkup = Avalonia.Markup.Xaml;
using UiMedia = Avalonia.Media;
using UiPrimitives = Avalonia.Controls.Primitives;
using UiTargets = Avalonia.Controls.Metadata;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// A button which can optionally display an image and text (label).
/// </summary>
[UiTargets.PseudoClasses(":variant-small", ":variant-medium", ":variant-large")]
[UiTargets.PseudoClasses(":layout-mode-classic", ":layout-mode-simplified")]
[UiTargets.PseudoClasses(":image-only", ":label-only", ":image-and-label")]
[UiTargets.PseudoClasses(":layout-orientation-vertical")]
public class BarButton : UiControls.Button, IVariantSizeItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel
{
	private UiControls.Control? keyTipRegisteredControl;
	private bool wasPopupOpenedWithKeyboard;

	/// <summary>Identifies the <c>CanCloneToRibbonQuickAccessToolBar</c> property.</summary>
	public static readonly UiBase.StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty;

	/// <summary>Identifies the <see cref="HasLabel"/> property.</summary>
	public static readonly UiBase.StyledProperty<bool> HasLabelProperty;

	/// <summary>Identifies the <see cref="IconResolved"/> property.</summary>
	public static readonly UiBase.StyledProperty<object?> IconResolvedProperty;

	/// <summary>Identifies the <c>InputGesture</c> property.</summary>
	public static readonly UiBase.StyledProperty<UiInput.KeyGesture?> InputGestureProperty;

	/// <summary>Identifies the <see cref="InvocationFocusBehavior"/> property.</summary>
	public static readonly UiBase.StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty;

	/// <summary>Identifies the <c>IsInputGestureTextVisible</c> property.</summary>
	public static readonly UiBase.StyledProperty<bool> IsInputGestureTextVisibleProperty;

	/// <summary>Identifies the <c>Key</c> property.</summary>
	public static readonly UiBase.StyledProperty<string?> KeyProperty;

	/// <summary>Identifies the <see cref="KeyTipText"/> property.</summary>
	public static readonly UiBase.StyledProperty<string?> KeyTipTextProperty;

	/// <summary>Identifies the <see cref="Label"/> property.</summary>
	public static readonly UiBase.StyledProperty<string?> LabelProperty;

	/// <summary>Identifies the <c>LargeIcon</c> property.</summary>
	public static readonly UiBase.StyledProperty<object?> LargeIconProperty;

	/// <summary>Identifies the <c>MediumIcon</c> property.</summary>
	public static readonly UiBase.StyledProperty<object?> MediumIconProperty;

	/// <summary>Identifies the <c>ScreenTipFooter</c> property.</summary>
	public static readonly UiBase.StyledProperty<object?> ScreenTipFooterProperty;

	/// <summary>Identifies the <c>ScreenTipHeader</c> property.</summary>
	public static readonly UiBase.StyledProperty<object?> ScreenTipHeaderProperty;

	/// <summary>Identifies the <c>SmallIcon</c> property.</summary>
	public static readonly UiBase.StyledProperty<object?> SmallIconProperty;

	/// <summary>Identifies the <c>Title</c> property.</summary>
	public static readonly UiBase.StyledProperty<string?> TitleProperty;

	/// <summary>Identifies the <see cref="ToolBarItemCollapseBehavior"/> property.</summary>
	public static readonly UiBase.StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty;

	/// <summary>Identifies the <see cref="ToolBarItemVariantBehavior"/> property.</summary>
	public static readonly UiBase.StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty;

	/// <summary>Identifies the <see cref="VariantSize"/> property.</summary>
	public static readonly UiBase.StyledProperty<VariantSize> VariantSizeProperty;

	static BarButton()
	{
		CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarButton>(new(true));
		HasLabelProperty = BarControlService.HasLabelProperty.AddOwner<BarButton>();
		IconResolvedProperty = BarControlService.IconResolvedProperty.AddOwner<BarButton>();
		InputGestureProperty = BarControlService.InputGestureProperty.AddOwner<BarButton>();
		InvocationFocusBehaviorProperty = BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarButton>();
		IsInputGestureTextVisibleProperty = BarControlService.IsInputGestureTextVisibleProperty.AddOwner<BarButton>();
		KeyProperty = BarControlService.KeyProperty.AddOwner<BarButton>();
		KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<BarButton>();
		LabelProperty = BarControlService.LabelProperty.AddOwner<BarButton>();
		LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<BarButton>();
		MediumIconProperty = BarControlService.MediumIconProperty.AddOwner<BarButton>();
		ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarButton>();
		ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarButton>();
		SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarButton>();
		TitleProperty = BarControlService.TitleProperty.AddOwner<BarButton>();
		ToolBarItemCollapseBehaviorProperty = BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarButton>();
		ToolBarItemVariantBehaviorProperty = BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<BarButton>();
		VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<BarButton>();

		BarControlService.CanResolveIconsProperty.OverrideDefaultValue<BarButton>(true);
		BarControlService.IsLabelVisibleProperty.OverrideDefaultValue<BarButton>(true);
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarButton>(true);

		IsVisibleProperty.OverrideMetadata<BarButton>(new(true, UiData.BindingMode.Default, CoerceIsVisible));

		HasLabelProperty.Changed.AddClassHandler<BarButton>((x, e) => x.UpdatePseudoClasses());
		IconResolvedProperty.Changed.AddClassHandler<BarButton>((x, e) => x.UpdatePseudoClasses());
		VariantSizeProperty.Changed.AddClassHandler<BarButton>((x, e) => x.UpdatePseudoClasses());
		BarControlService.ItemLayoutOrientationProperty.Changed.AddClassHandler<BarButton>((x, e) => x.UpdatePseudoClasses());
		Ribbon.LayoutModeProperty.Changed.AddClassHandler<BarButton>((x, e) => x.OnLayoutModeChanged());

		ScreenTipService.ConfigureScreenTipProperties<BarButton>();

		// Handle the KeyTipInvoked event
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<BarButton>(
			OnKeyTipInvokedClassHandler,
			UiInteractive.RoutingStrategies.Bubble | UiInteractive.RoutingStrategies.Direct);

		// Handle the KeyTipOpening event
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<BarButton>(
			OnKeyTipOpeningClassHandler,
			UiInteractive.RoutingStrategies.Bubble | UiInteractive.RoutingStrategies.Direct);

		// Block the focus when clicking if needed
		UiInput.InputElement.PointerPressedEvent.AddClassHandler<BarButton>(
			(sender, e) =>
			{
				if (BarsFocusManager.CanBlockFocusOnClick<BarButton>(sender, e, out var button))
				{
					e.Handled = true;
					button?.OnPointerPressed(e);
				}
			},
			UiInteractive.RoutingStrategies.Tunnel);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarButton"/> class.
	/// </summary>
	public BarButton()
	{
		UiCoreProperties.Instance.ValidateLicense(this);
		CoerceValue(KeyProperty);

		this.UpdatePseudoClasses();
	}

	/// <inheritdoc />
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize)
	{
		if (container is UiBase.AvaloniaObject owner && Ribbon.GetLayoutMode(owner) == RibbonLayoutMode.Simplified)
			return BarControlService.IsToolBarVariantSizeSupportedByBehavior(
				ToolBarItemCollapseBehavior,
				ToolBarItemVariantBehavior,
				variantSize);
		else
			return variantSize > VariantSize.Collapsed;
	}

	private static bool CoerceIsVisible(UiBase.AvaloniaObject sender, bool value)
		=> ((BarButton)sender).VariantSize == VariantSize.Collapsed ? false : value;

	private UiControls.Control? GetPopupControl()
	{
		if (Flyout is UiControls.Flyout flyout)
			if (flyout.Content is UiControls.Control content)
				return content;

		return null;
	}

	/// <summary>
	/// Gets a value indicating whether a non-<see langword="null"/> <see cref="Label"/> is provided.
	/// </summary>
	/// <returns>
	/// True if a non-<see langword="null"/> <see cref="Label"/> is provided; otherwise, false.
	/// </returns>
	public bool HasLabel =>
		GetValue(HasLabelProperty);

	/// <summary>
	/// Gets the resolved icon for the current <see cref="VariantSize"/>.  If null, search may have found null.
	/// </summary>
	/// <returns>
	/// The resolved icon for the current <see cref="VariantSize"/>.  If null, search may have found null.
	/// </returns>
	public object? IconResolved =>
		GetValue(IconResolvedProperty);

	/// <summary>
	/// Gets the invocation focus behavior.
	/// </summary>
	/// <returns>
	/// The invocation focus behavior.
	/// </returns>
	public InvocationFocusBehavior InvocationFocusBehavior =>
		GetValue(InvocationFocusBehaviorProperty);

	/// <summary>
	/// Gets the key tip text.
	/// </summary>
	/// <returns>
	/// The key tip text.
	/// </returns>
	public string? KeyTipText
	{
		get => GetValue(KeyTipTextProperty);
	}

	/// <summary>
	/// Gets the label (caption) of the item.
	/// </summary>
	/// <returns>
	/// The label (caption) of the item.
	/// </returns>
	public string? Label =>
		GetValue(LabelProperty);

	/// <summary>
	/// Called when the template's tree has been generated.
	/// </summary>
	/// <param name="e">
	/// Event information.
	/// </param>
	protected override void OnApplyTemplate(UiControls.Primitives.TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		// Force the icon to be resolved after the initial VariantSize is hopefully determined
		if ((IconResolved == null) && !HasLabel)
			BarControlService.RequestCoerceIconResolvedPropertyValue(this, false);
	}

	/// <summary>
	/// Creates an <see cref="UiAutomation.Peers.AutomationPeer"/> for this control.
	/// </summary>
	/// <returns>
	/// An <see cref="UiAutomation.Peers.AutomationPeer"/> for this control.
	/// </returns>
	protected override UiAutomation.Peers.AutomationPeer OnCreateAutomationPeer() => 
		new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers.BarButtonAutomationPeer(this);

	/// <summary>
	/// Called when the <see cref="BarButton"/> is clicked.
	/// </summary>
	protected override void OnClick()
	{
		// If there is no flyout, ensure focus is restored
		if (Flyout == null)
			this.RestoreFocusAfterInvocation();

		base.OnClick();
	}

	/// <summary>
	/// Called when the flyout is closed.
	/// </summary>
	protected override void OnFlyoutClosed()
	{
		base.OnFlyoutClosed();

		// Flag as being closed
		var wasOpenedWithKeyboard = WasPopupOpenedWithKeyboard;
		WasPopupOpenedWithKeyboard = false;

		// Unregister the popup control as the KeyTip control and restore Alt-key detection
		if (keyTipRegisteredControl != null)
		{
			KeyTipService.Current.UpdateAttachedInputEvents(keyTipRegisteredControl, false);
			keyTipRegisteredControl = null;
		}

		// Return focus if closed with click
		if (!BarsFocusManager.IsInMainFocusScope(this) && !wasOpenedWithKeyboard && IsKeyboardFocusWithin)
			this.RestoreFocusAfterInvocation();
	}

	/// <summary>
	/// Called when the <see cref="KeyTipService.KeyTipInvokedEvent"/> event is raised.
	/// </summary>
	/// <param name="e">
	/// A <see cref="KeyTipInvokedEventArgs"/> instance that contains event information.
	/// </param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		// Ensure this item was the one invoked
		if (e.Source != this)
			return;

		// If the button has a flyout, automatically expand it
		if (GetPopupControl() is UiControls.Control popupControl)
		{
			WasPopupOpenedWithKeyboard = true;
			this.OpenFlyout();

			// Register the popup control as the KeyTip control
			keyTipRegisteredControl = popupControl;
			KeyTipService.Current.UpdateAttachedInputEvents(popupControl, true);

			e.Handled = true;
			e.TargetScope = popupControl;
			e.PopScopeAction = ClosePopupAndFocus;
		}
		else
		{
			// Otherwise, invoke the click action
			e.CanRestoreFocus = true;
			e.Handled = true;
			OnClick();
		}
	}

	/// <summary>
	/// Called when the <see cref="KeyTipService.KeyTipOpeningEvent"/> event is raised.
	/// </summary>
	/// <param name="e">
	/// A <see cref="KeyTipOpeningEventArgs"/> instance that contains event information.
	/// </param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
	}

	/// <summary>
	/// Gets the collapse behavior to use when the <see cref="BarButton"/> is shown on a <see cref="ToolBar"/>.
	/// </summary>
	/// <returns>
	/// The collapse behavior to use when the <see cref="BarButton"/> is shown on a <see cref="ToolBar"/>.
	/// </returns>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior =>
		GetValue(ToolBarItemCollapseBehaviorProperty);

	/// <summary>
	/// Gets the variant behavior to use when the <see cref="BarButton"/> is shown on a <see cref="ToolBar"/>.
	/// </summary>
	/// <returns>
	/// The variant behavior to use when the <see cref="BarButton"/> is shown on a <see cref="ToolBar"/>.
	/// </returns>
	public ItemVariantBehavior ToolBarItemVariantBehavior =>
		GetValue(ToolBarItemVariantBehaviorProperty);

	/// <summary>
	/// Returns a <see cref="string"/> that represents the current <see cref="BarButton"/>.
	/// </summary>
	/// <returns>A <see cref="string"/> that represents the current <see cref="BarButton"/>.</returns>
	public override string ToString()
	{
		return this.GetType().FullName + "[Label='" + this.Label + "']";
	}

	/// <summary>
	/// Updates the data validation state of the control.
	/// </summary>
	/// <param name="property">The property that is undergoing validation.</param>
	/// <param name="state">The binding state.</param>
	/// <param name="error">
	/// The error, if <paramref name="state" /> is an error state, otherwise <c>null</c>.
	/// </param>
	protected override void UpdateDataValidation(
		UiBase.AvaloniaProperty property,
		UiData.BindingValueType state,
		Exception? error)
	{
		if (property == CommandProperty && state == UiData.BindingValueType.BindingError)
			return;

		base.UpdateDataValidation(property, state, error);
	}

	internal bool WasPopupOpenedWithKeyboard
	{
		get { return wasPopupOpenedWithKeyboard; }
		set { wasPopupOpenedWithKeyboard = value; }
	}

	/// <summary>
	/// Gets or sets the variant size of the item.
	/// </summary>
	/// <returns>
	/// The variant size of the item.
	/// </returns>
	public VariantSize VariantSize
	{
		get => GetValue(VariantSizeProperty);
		set => SetValue(VariantSizeProperty, value);
	}

	private void ClosePopupAndFocus()
	{
		CloseFlyout();
		base.Focus(UiInput.NavigationMethod.Tab);
	}

	private void RestoreFocusAfterInvocation()
	{
		// This applies to Default invocation focus behaviors and those not handled by leaf commands (like buttons without a flyout)
		switch (InvocationFocusBehavior)
		{
			case InvocationFocusBehavior.Default:
				BarsFocusManager.RestoreFocusToMainFocusScope(this);
				break;
			case InvocationFocusBehavior.Self:
				this.Focus(UiInput.NavigationMethod.Unspecified);
				break;
		}
	}

	private void UpdatePseudoClasses()
	{
		// Update pseudo classes
		var layoutMode = Ribbon.GetLayoutMode(this);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":layout-mode-classic", layoutMode == RibbonLayoutMode.Classic);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":layout-mode-simplified", layoutMode == RibbonLayoutMode.Simplified);

		var variantSize = VariantSize;
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":variant-small", variantSize == VariantSize.Small);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":variant-medium", variantSize == VariantSize.Medium);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":variant-large", variantSize == VariantSize.Large);

		// Update the image/label pseudo class
		var hasIcon = IconResolved != null;
		var hasLabel = HasLabel && (!hasIcon || variantSize != VariantSize.Small);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":image-and-label", hasIcon && hasLabel);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":image-only", !hasLabel);
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":label-only", !hasIcon && hasLabel);
		
		// Update the layout orientation
		PseudoClassesExtensionsWorkaround.SetWorkaround(PseudoClasses, ":layout-orientation-vertical", BarControlService.GetItemLayoutOrientation(this) == UiLayout.Orientation.Vertical);
	}

	private void OnLayoutModeChanged()
	{
		// Recalculate the icon and update the size pseudo classes
		BarControlService.RequestCoerceIconResolvedPropertyValue(this, false);
		this.UpdatePseudoClasses();
	}

	private static void OnKeyTipInvokedClassHandler(object sender, UiInteractive.RoutedEventArgs e) =>
		(sender as BarButton)?.OnKeyTipInvoked((KeyTipInvokedEventArgs)e);

	private static void OnKeyTipOpeningClassHandler(object sender, UiInteractive.RoutedEventArgs e) =>
		(sender as BarButton)?.OnKeyTipOpening((KeyTipOpeningEventArgs)e);
}
