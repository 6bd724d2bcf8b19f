using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents an item that opens a popup control.
/// </summary>
[PseudoClasses(":variant-small", ":variant-medium", ":variant-large")]
[PseudoClasses(":image-only", ":label-only", ":image-and-label")]
[PseudoClasses(":layout-orientation-vertical")]
public class BarPopupButton : BarPopupButtonBase, IVariantSizeItem, ISupportsCoerceKeyTipText, ISupportsCoerceLabel
{

	/// <summary>
	/// Identifies the <see cref="CanCloneToRibbonQuickAccessToolBar"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> CanCloneToRibbonQuickAccessToolBarProperty = BarControlService.CanCloneToRibbonQuickAccessToolBarProperty.AddOwner<BarPopupButton>(new StyledPropertyMetadata<bool>(true));

	/// <summary>
	/// Identifies the <see cref="IconResolved"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> IconResolvedProperty = BarControlService.IconResolvedProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="InputGesture"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<KeyGesture?> InputGestureProperty = BarControlService.InputGestureProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="InvocationFocusBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<InvocationFocusBehavior> InvocationFocusBehaviorProperty = BarControlService.InvocationFocusBehaviorProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="IsInputGestureTextVisible"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsInputGestureTextVisibleProperty = BarControlService.IsInputGestureTextVisibleProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="Key"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty = BarControlService.KeyProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> LargeIconProperty = BarControlService.LargeIconProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="MediumIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> MediumIconProperty = BarControlService.MediumIconProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipFooter"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty = ScreenTipService.ScreenTipFooterProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ScreenTipHeader"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty = ScreenTipService.ScreenTipHeaderProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> SmallIconProperty = BarControlService.SmallIconProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="Title"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty = BarControlService.TitleProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemCollapseBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemCollapseBehavior> ToolBarItemCollapseBehaviorProperty = BarControlService.ToolBarItemCollapseBehaviorProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="ToolBarItemVariantBehavior"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<ItemVariantBehavior> ToolBarItemVariantBehaviorProperty = BarControlService.ToolBarItemVariantBehaviorProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Identifies the <see cref="VariantSize"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<VariantSize> VariantSizeProperty = BarControlService.VariantSizeProperty.AddOwner<BarPopupButton>();

	/// <summary>
	/// Initializes static members of the <see cref="BarPopupButton"/> class.
	/// </summary>
	static BarPopupButton() {
		BarControlService.CanResolveIconsProperty.OverrideMetadata<BarPopupButton>(new StyledPropertyMetadata<bool>(true));
		BarControlService.IsVerticalLayoutOrientationSupportedProperty.OverrideDefaultValue<BarPopupButton>(true);
		IsVisibleProperty.OverrideMetadata<BarPopupButton>(new StyledPropertyMetadata<bool>(true, coerce: (obj, value) => ((BarPopupButton)obj).VariantSize != VariantSize.Collapsed ? value : false));

		HasLabelProperty.Changed.AddClassHandler<BarPopupButton>((x, e) => x.OnPseudoClassesRequireUpdate());
		IconResolvedProperty.Changed.AddClassHandler<BarPopupButton>((x, e) => x.OnPseudoClassesRequireUpdate());
		VariantSizeProperty.Changed.AddClassHandler<BarPopupButton>((x, e) => x.OnPseudoClassesRequireUpdate());

		BarControlService.ItemLayoutOrientationProperty.Changed.AddClassHandler<BarPopupButton>((x, e) => x.OnPseudoClassesRequireUpdate());
		Ribbon.LayoutModeProperty.Changed.AddClassHandler<BarPopupButton>((x, e) => BarControlService.RequestCoerceIconResolvedPropertyValue(x, false));

		ScreenTipService.ConfigureScreenTipProperties<BarPopupButton>();
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarPopupButton"/> class.
	/// </summary>
	public BarPopupButton() {
		this.CoerceValue(KeyProperty);
		this.OnPseudoClassesRequireUpdate();
	}

	/// <inheritdoc/>
	bool IVariantSizeItem.IsVariantSizeSupported(IVariantSizeItemContainer container, VariantSize variantSize) {
		if (container is AvaloniaObject parent && Ribbon.GetLayoutMode(parent) == RibbonLayoutMode.Simplified)
			return BarControlService.IsToolBarVariantSizeSupportedByBehavior(this.ToolBarItemCollapseBehavior, this.ToolBarItemVariantBehavior, variantSize);
		return variantSize > VariantSize.Collapsed;
	}

	/// <summary>
	/// Called when any of the <see cref="HasLabel"/>, <see cref="IconResolved"/>, <see cref="VariantSize"/>, or <see cref="BarControlService.ItemLayoutOrientation"/> properties changes.
	/// </summary>
	private void OnPseudoClassesRequireUpdate() {
		var variantSize = this.VariantSize;
		PseudoClasses.SetWorkaround(":variant-small", variantSize == VariantSize.Small);
		PseudoClasses.SetWorkaround(":variant-medium", variantSize == VariantSize.Medium);
		PseudoClasses.SetWorkaround(":variant-large", variantSize == VariantSize.Large);

		// NOTE: Images always appear in Small, but may not appear on other variants below
		var isIconResolved = this.IconResolved != null;
		var showLabel = this.HasLabel && (!isIconResolved || variantSize != VariantSize.Small);
		PseudoClasses.SetWorkaround(":image-and-label", isIconResolved && showLabel);
		PseudoClasses.SetWorkaround(":image-only", !showLabel);
		PseudoClasses.SetWorkaround(":label-only", !isIconResolved && showLabel);

		PseudoClasses.SetWorkaround(":layout-orientation-vertical", BarControlService.GetItemLayoutOrientation(this) == Orientation.Vertical);
	}

	/// <summary>
	/// Gets the large or small image that is displayed in the <see cref="BarPopupButton"/>.
	/// </summary>
	/// <remarks>
	/// <para>If an <see cref="SmallIcon"/> value is not set, the <see cref="LargeIcon"/> will be resized to be used.</para>
	/// <para>If a <see cref="LargeIcon"/> value is not set, the <see cref="SmallIcon"/> will be resized to be used.</para>
	/// <para>This property is set by calling <see cref="BarControlService.RequestCoerceIconResolvedPropertyValue"/>.</para>
	/// </remarks>
	public object? IconResolved => this.GetValue(IconResolvedProperty);

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);

		// Coerce icon if there's no label and nothing has been resolved
		if (this.IconResolved == null && !this.HasLabel)
			BarControlService.RequestCoerceIconResolvedPropertyValue(this, false);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer()
		=> new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers.BarPopupButtonAutomationPeer(this);

	/// <summary>
	/// Gets the item collapse behavior to use in a <see cref="ToolBar"/> when there is no <see cref="BarControlService.VariantSizeProperty"/> value.
	/// </summary>
	public ItemCollapseBehavior ToolBarItemCollapseBehavior => this.GetValue(ToolBarItemCollapseBehaviorProperty);

	/// <summary>
	/// Gets the item variant behavior to use in a <see cref="ToolBar"/> when there is no <see cref="BarControlService.VariantSizeProperty"/> value.
	/// </summary>
	public ItemVariantBehavior ToolBarItemVariantBehavior => this.GetValue(ToolBarItemVariantBehaviorProperty);

	/// <inheritdoc/>
	public override string ToString() => this.GetType().FullName + "[Label='" + this.Label + "']";

	/// <summary>
	/// Gets or sets a <see cref="VariantSize"/> enumeration value indicating the size variant to use.
	/// </summary>
	public VariantSize VariantSize {
		get => this.GetValue(VariantSizeProperty);
		set => this.SetValue(VariantSizeProperty, value);
	}

}
