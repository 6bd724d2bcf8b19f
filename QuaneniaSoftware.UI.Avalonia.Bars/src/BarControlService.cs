using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;
using QuaneniaSoftware.UI.Avalonia.Images;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Provides services for various bar controls.
/// </summary>
public partial class BarControlService : AvaloniaObject {
	[ThreadStatic]
	private static BarControlService? instance;

	private static IKeyTipTextGenerator? keyTipTextGenerator;
	private static ILabelGenerator? labelGenerator;
	private static IImage? missingIconSmall;
	private static IImage? missingIconLarge;
	private IInputGestureDisplayStringProvider? inputGestureDisplayStringProvider;

    static BarControlService() {
		// Register attached properties
		AllowContextMenuProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("AllowContextMenu", typeof(BarControlService),true);
		CanCloneToRibbonQuickAccessToolBarProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("CanCloneToRibbonQuickAccessToolBar", typeof(BarControlService));
		CanResolveIconsProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("CanResolveIcons", typeof(BarControlService));
		CloneToRibbonQuickAccessToolBarStrategyProperty = AvaloniaProperty
			.RegisterAttached<Visual, CloneToRibbonQuickAccessToolBarStrategy>("CloneToRibbonQuickAccessToolBarStrategy", typeof(BarControlService),CloneToRibbonQuickAccessToolBarStrategy.Self);
		DefaultKeyProperty = AvaloniaProperty
			.RegisterAttached<Visual, string?>("DefaultKey", typeof(BarControlService));
		HasExternalHeaderProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("HasExternalHeader", typeof(BarControlService));
		HasLabelProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("HasLabel", typeof(BarControlService));
		IconResolvedProperty = AvaloniaProperty
			.RegisterAttached<Visual, object?>("IconResolved", typeof(BarControlService), null, false, BindingMode.OneWay, null, (obj, b) => {
				if (b is null) {
					var variantSize = GetVariantSize(obj);
					if (variantSize == VariantSize.Large)
						b = GetLargeIcon(obj) ?? GetMediumIcon(obj) ?? GetSmallIcon(obj) ?? GetMissingIcon(variantSize);
					else {
						if (Ribbon.GetLayoutMode(obj) == RibbonLayoutMode.Simplified)
							b = GetMediumIcon(obj) ?? GetSmallIcon(obj) ?? GetLargeIcon(obj);
						else
							b = GetSmallIcon(obj) ?? GetLargeIcon(obj) ?? GetMediumIcon(obj);

						if ((b is null) && (GetIsInRibbonQuickAccessToolBar(obj) || !GetHasLabel(obj)))
							b = GetMissingIcon(variantSize);
					}
				}

				return b;
			});
		InputGestureProperty = AvaloniaProperty
			.RegisterAttached<Visual, KeyGesture?>("InputGesture", typeof(BarControlService));
		InvocationFocusBehaviorProperty = AvaloniaProperty
			.RegisterAttached<Visual, InvocationFocusBehavior>("InvocationFocusBehavior", typeof(BarControlService), InvocationFocusBehavior.Default);
		IsCheckedProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsChecked", typeof(BarControlService),false, false, BindingMode.TwoWay);
		IsInputGestureTextVisibleProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsInputGestureTextVisible", typeof(BarControlService), true);
		IsInRibbonQuickAccessToolBarProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsInRibbonQuickAccessToolBar", typeof(BarControlService));
		IsInWindowTitleBarProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsInWindowTitleBar", typeof(BarControlService));
		IsLabelVisibleProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsLabelVisible", typeof(BarControlService));
		IsMenuControlProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsMenuControl", typeof(BarControlService));
		IsMenuItemHostProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsMenuItemHost", typeof(BarControlService));
		IsOverflowMenuItemHostProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsOverflowMenuItemHost", typeof(BarControlService));
		IsVerticalLayoutOrientationSupportedProperty = AvaloniaProperty
			.RegisterAttached<Visual, bool>("IsVerticalLayoutOrientationSupported", typeof(BarControlService));
		ItemContainerTemplateSelectorProperty = AvaloniaProperty
			.RegisterAttached<Visual, IItemContainerTemplateSelector?>("ItemContainerTemplateSelector", typeof(BarControlService));
		ItemLayoutOrientationProperty = AvaloniaProperty
			.RegisterAttached<Visual, Orientation>("ItemLayoutOrientation", typeof(BarControlService), Orientation.Horizontal);
		KeyProperty = AvaloniaProperty
			.RegisterAttached<Visual, string?>("Key", typeof(BarControlService), null, false, BindingMode.OneWay, null, (obj, b) => {
				if (string.IsNullOrEmpty(b)) {
					b = GetDefaultKey(obj);
					if (string.IsNullOrEmpty(b)) {
						b = Guid.NewGuid().ToString();
						SetDefaultKey(obj, b);
					}
				}

				return b;
			});
		LabelProperty = AvaloniaProperty
			.RegisterAttached<Visual, string?>("Label", typeof(BarControlService), null, false, BindingMode.OneWay, null, CoerceLabelPropertyValue);
		LargeIconProperty = AvaloniaProperty
			.RegisterAttached<Visual, object?>("LargeIcon", typeof(BarControlService));
		MediumIconProperty = AvaloniaProperty
			.RegisterAttached<Visual, object?>("MediumIcon", typeof(BarControlService));
		PanelSpacingSuggestionProperty = AvaloniaProperty
			.RegisterAttached<Visual, PanelSpacingSuggestion>("PanelSpacingSuggestion", typeof(BarControlService), PanelSpacingSuggestion.None);
		RootBarControlProperty = AvaloniaProperty
			.RegisterAttached<Visual, IRootBarControl?>("RootBarControl", typeof(BarControlService));
		SmallIconProperty = AvaloniaProperty
			.RegisterAttached<Visual, object?>("SmallIcon", typeof(BarControlService));
		TitleProperty = AvaloniaProperty
			.RegisterAttached<Visual, string?>("Title", typeof(BarControlService));
		ToolBarItemCollapseBehaviorProperty = AvaloniaProperty
			.RegisterAttached<Visual, ItemCollapseBehavior>("ToolBarItemCollapseBehavior", typeof(BarControlService), ItemCollapseBehavior.Default);
		ToolBarItemVariantBehaviorProperty = AvaloniaProperty
			.RegisterAttached<Visual, ItemVariantBehavior>("ToolBarItemVariantBehavior", typeof(BarControlService), ItemVariantBehavior.AlwaysSmall, false, BindingMode.OneWay, null, (b, c) => (c == ItemVariantBehavior.AlwaysLarge) ? ItemVariantBehavior.AlwaysMedium : c);
		VariantSizeProperty = AvaloniaProperty
			.RegisterAttached<Visual, VariantSize>("VariantSize", typeof(BarControlService), VariantSize.Small);

		// Register properties that affect measure
		LayoutRegistrar.RegisterAffectsMeasure();

		// Register for property changes
		CanResolveIconsProperty.Changed.AddClassHandler<Visual>((b, c) => RequestCoerceIconResolvedPropertyValue(b, true));
		HasLabelProperty.Changed.AddClassHandler<Visual>((b, c) => RequestCoerceIconResolvedPropertyValue(b));
		InputGestureProperty.Changed.AddClassHandler<Visual>((b, c) => ScreenTipService.RequestCoerceToolTipPropertyValue(b));
		IsInputGestureTextVisibleProperty.Changed.AddClassHandler<Visual>((b, c) => ScreenTipService.RequestCoerceToolTipPropertyValue(b));
		IsInRibbonQuickAccessToolBarProperty.Changed.AddClassHandler<Visual>((b, c) => RequestCoerceIconResolvedPropertyValue(b));
		IsLabelVisibleProperty.Changed.AddClassHandler<Visual>((b, c) => ScreenTipService.RequestCoerceToolTipPropertyValue(b));
		KeyProperty.Changed.AddClassHandler<Visual>((b, c) => {
			if (b is ISupportsCoerceLabel)
				RequestCoerceLabelPropertyValue(b);
		});
		LabelProperty.Changed.AddClassHandler<Visual>(OnLabelPropertyValueChanged);
		LargeIconProperty.Changed.AddClassHandler<Visual>((b, c) => RequestCoerceIconResolvedPropertyValue(b));
		MediumIconProperty.Changed.AddClassHandler<Visual>((b, c) => RequestCoerceIconResolvedPropertyValue(b));
		SmallIconProperty.Changed.AddClassHandler<Visual>((b, c) => RequestCoerceIconResolvedPropertyValue(b));
		ToolBarItemCollapseBehaviorProperty.Changed.AddClassHandler<Visual>(OnToolBarItemLayoutPropertyValueChanged);
		ToolBarItemVariantBehaviorProperty.Changed.AddClassHandler<Visual>(OnToolBarItemLayoutPropertyValueChanged);
		VariantSizeProperty.Changed.AddClassHandler<Visual>(OnToolBarItemLayoutPropertyValueChanged);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="BarControlService"/> class.
	/// </summary>
	private BarControlService() {
	}

	/// <summary>
	/// Coerces the value of the Label property, generating a label from the command or key when none is set.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	/// <param name="value">The value to coerce.</param>
	/// <returns>The coerced value.</returns>
	internal static string? CoerceLabelPropertyValue(AvaloniaObject obj, string? value) {
		if ((obj is ISupportsCoerceLabel) && string.IsNullOrEmpty(value)) {
			string? label = null;
			if (obj is ICommandSource commandSource)
				label = LabelGenerator.FromCommand(commandSource.Command);

			if (label is null) {
				var key = GetKey(obj);
				if (key != GetDefaultKey(obj))
					label = LabelGenerator.FromKey(key);
			}

			if (!string.IsNullOrEmpty(label))
				return label;
		}

		return value;
	}

	/// <summary>
	/// Occurs when the value of the Label property is changed.
	/// </summary>
	/// <param name="obj">The object whose property changed.</param>
	/// <param name="e">The event arguments.</param>
	internal static void OnLabelPropertyValueChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e) {
		var label = e.NewValue as string;
		SetHasLabel(obj, !string.IsNullOrEmpty(label));
		ScreenTipService.RequestCoerceToolTipPropertyValue(obj);
		if (obj is ISupportsCoerceKeyTipText)
			KeyTipService.RequestCoerceKeyTipTextPropertyValue(obj);
	}

	/// <summary>
	/// Occurs when a property that affects the layout of a toolbar item is changed.
	/// </summary>
	/// <param name="obj">The object whose property changed.</param>
	/// <param name="e">The event arguments.</param>
	private static void OnToolBarItemLayoutPropertyValueChanged(AvaloniaObject obj, AvaloniaPropertyChangedEventArgs e) {
		RequestCoerceIconResolvedPropertyValue(obj);
		if (obj is Visual visual) {
			visual.InvalidateMeasureForAllVisualsInSameTemplate();
			var parent = visual.GetVisualParent();
			var controlGroupPanel = parent as RibbonControlGroupPanel;
			if (controlGroupPanel is not null)
				parent = controlGroupPanel.Owner?.GetVisualParent();
			if (parent is RibbonMultiRowControlGroupPanel multiRowGroupPanel)
				parent = multiRowGroupPanel.Owner?.GetVisualParent();
			if (parent is RibbonGroupPanel groupPanel) {
				if ((groupPanel.Owner?.LayoutMode == RibbonLayoutMode.Simplified) || (controlGroupPanel?.Owner?.IsChangingLayoutMode == true))
					visual.InvalidateMeasureForVisualAncestorPath<RibbonGroup>(true);
			}
			visual.CoerceValue(Visual.IsVisibleProperty);
		}
	}

	/// <summary>
	/// Returns whether the specified variant size is supported by the specified behaviors.
	/// </summary>
	/// <param name="itemCollapseBehavior">An <see cref="ItemCollapseBehavior"/>.</param>
	/// <param name="itemVariantBehavior">An <see cref="ItemVariantBehavior"/>.</param>
	/// <param name="variantSize">A <see cref="VariantSize"/>.</param>
	/// <returns>
	/// <c>true</c> if the specified variant size is supported by the specified behaviors; otherwise, <c>false</c>.
	/// </returns>
	internal static bool IsToolBarVariantSizeSupportedByBehavior(ItemCollapseBehavior itemCollapseBehavior, ItemVariantBehavior itemVariantBehavior, VariantSize variantSize) {
		if (variantSize == VariantSize.Large)
			return false;

		return IsVariantSizeSupportedByBehavior(itemCollapseBehavior, itemVariantBehavior, variantSize);
	}

	/// <summary>
	/// Returns whether the specified variant size is supported by the specified behaviors.
	/// </summary>
	/// <param name="itemCollapseBehavior">An <see cref="ItemCollapseBehavior"/>.</param>
	/// <param name="itemVariantBehavior">An <see cref="ItemVariantBehavior"/>.</param>
	/// <param name="variantSize">A <see cref="VariantSize"/>.</param>
	/// <returns>
	/// <c>true</c> if the specified variant size is supported by the specified behaviors; otherwise, <c>false</c>.
	/// </returns>
	internal static bool IsVariantSizeSupportedByBehavior(ItemCollapseBehavior itemCollapseBehavior, ItemVariantBehavior itemVariantBehavior, VariantSize variantSize) {
		switch (itemCollapseBehavior) {
			case ItemCollapseBehavior.Never:
				if (variantSize == VariantSize.Collapsed)
					return false;
				break;
			case ItemCollapseBehavior.Always:
				return variantSize == VariantSize.Collapsed;
		}

		if (variantSize == VariantSize.Collapsed)
			return true;

		return itemVariantBehavior switch {
			ItemVariantBehavior.AlwaysLarge => variantSize == VariantSize.Large,
			ItemVariantBehavior.AlwaysMedium => variantSize == VariantSize.Medium,
			ItemVariantBehavior.AlwaysSmall => variantSize == VariantSize.Small,
			ItemVariantBehavior.NeverLarge => variantSize != VariantSize.Large,
			ItemVariantBehavior.NeverMedium => variantSize != VariantSize.Medium,
			ItemVariantBehavior.NeverSmall => variantSize != VariantSize.Small,
			_ => true,
		};
	}

	/// <summary>
	/// Requests the coercion of the Label property.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	internal static void RequestCoerceLabelPropertyValue(AvaloniaObject obj) {
		obj.CoerceValue(LabelProperty);
	}

	/// <summary>
	/// Requests the coercion of the IconResolved property.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	/// <param name="force">if set to <c>true</c> [force].</param>
	internal static void RequestCoerceIconResolvedPropertyValue(AvaloniaObject obj, bool force = false) {
		if (force || GetCanResolveIcons(obj))
			obj.CoerceValue(IconResolvedProperty);
	}

	/// <summary>
	/// Coerces a title from the label of the specified object.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	/// <returns>The parsed title.</returns>
	internal static string? CoerceTitleFromLabel(AvaloniaObject obj) {
		var label = GetLabel(obj)?.Trim();
		if (!string.IsNullOrEmpty(label) && label.EndsWith("...", StringComparison.Ordinal))
			label = label[..^"...".Length].TrimEnd();

		return label is not null && (label.Length > 0) ? label : null;
	}

	/// <summary>
	/// Sets the value of the AllowContextMenu attached property for a visual.
	/// </summary>
	/// <param name="obj">The visual to which the attached property is written.</param>
	/// <param name="value">The value to set.</param>
	public static void SetAllowContextMenu(AvaloniaObject obj, bool value) {
		obj.SetValue(AllowContextMenuProperty, value);
	}

	/// <summary>
	/// Returns whether icons can be resolved.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	public static bool GetCanResolveIcons(AvaloniaObject obj) {
		return obj.GetValue(CanResolveIconsProperty);
	}

	/// <summary>
	/// Returns the default key.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	internal static string? GetDefaultKey(AvaloniaObject obj) {
		return obj.GetValue(DefaultKeyProperty);
	}

	/// <summary>
	/// Gets a singleton instance of this class.
	/// </summary>
	/// <value>
	/// A singleton instance of this class.
	/// </value>
	public static BarControlService Current => instance ??= new BarControlService();

	/// <summary>
	/// Returns whether a label exists.
	/// </summary>
	/// <param name="obj">The object being coerced.</param>
	public static bool GetHasLabel(AvaloniaObject obj) {
		return obj.GetValue(HasLabelProperty);
	}

	/// <summary>
	/// Sets whether a label exists.
	/// </summary>
	/// <param name="b">The object being coerced.</param>
	/// <param name="value">if set to <c>true</c> [value].</param>
	private static void SetHasLabel(AvaloniaObject obj, bool value) {
		obj.SetValue(HasLabelProperty, value);
	}

	/// <summary>
	/// Sets the default key.
	/// </summary>
	/// <param name="b">The object being coerced.</param>
	/// <param name="value">The value.</param>
	private static void SetDefaultKey(AvaloniaObject obj, string value) {
		obj.SetValue(DefaultKeyProperty, value);
	}

	private static IImage GetMissingIcon(VariantSize variantSize) {
		return (variantSize == VariantSize.Large) ? (missingIconLarge ??= new MissingIcon32()) : (missingIconSmall ??= new MissingIcon16());
	}

	/// <summary>
	/// Provides access to the protected layout registration members.
	/// </summary>
	private class LayoutRegistrar : Layoutable {
		public static void RegisterAffectsMeasure() {
			AffectsMeasure<Control>(PanelSpacingSuggestionProperty);
		}
	}
}
