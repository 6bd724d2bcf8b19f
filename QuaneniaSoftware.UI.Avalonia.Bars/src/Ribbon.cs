/*
 * Defines the static part of a ribbon control: its styled and attached properties, routed events,
 * class-wide change handlers and coercion callbacks. Static field initializers register every
 * property and event first, and the static constructor then subscribes to each property's Changed
 * stream, forwarding the change to a per-instance handler on the Ribbon that changed. Four
 * coercion callbacks swap null content or a null command for a freshly created default, and two
 * more force a state back to a fallback. IsMinimized is forced to false unless the canMinimize
 * flag is set, and QuickAccessToolBarMode is forced to None while no QuickAccessToolBar exists.
 */
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>Represents the core tabbed ribbon user interface.</summary>
[TemplatePart("PART_PrimaryContent", typeof(Control))]
[TemplatePart("PART_PrimaryContentHost", typeof(Decorator))]
[TemplatePart("PART_TabHeaderItemsControl", typeof(RibbonTabHeaderItemsControl))]
[TemplatePart("PART_TabRowToolBarPresenter", typeof(ContentPresenter))]
[PseudoClasses(":minimized")]
[TemplatePart("PART_ApplicationButtonPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_QatAbovePresenter", typeof(ContentPresenter))]
[TemplatePart("PART_QatBelowPresenter", typeof(ContentPresenter))]
[TemplatePart("PART_ContextualTabGroupItemsControl", typeof(RibbonContextualTabGroupItemsControl))]
[TemplatePart("PART_FooterPresenter", typeof(ContentPresenter))]
public partial class Ribbon : SelectingItemsControl, ICustomKeyboardNavigation, IRootBarControl {
	/// <summary>
	/// Gate read only by CoerceIsMinimized. While this is false, any value assigned to IsMinimized
	/// is coerced to false, so the ribbon cannot report itself as minimized.
	/// </summary>
	private bool canMinimize;

	/// <summary>
	/// One logger shared by every Ribbon instance, created once when the type is initialized.
	/// </summary>
	private static readonly Logging.Logger logger = Logging.LoggerFactory.DefaultInstance.CreateLogger<Ribbon>();

	/// <summary>Identifies the AreTabsVisible dependency property.</summary>
	public static readonly StyledProperty<bool> AreTabsVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(AreTabsVisible), true);

	/// <summary>Identifies the CanChangeLayoutMode dependency property.</summary>
	public static readonly StyledProperty<bool> CanChangeLayoutModeProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(CanChangeLayoutMode), true);

	/// <summary>Identifies the ClearFooterCommand dependency property.</summary>
	public static readonly StyledProperty<ICommand> ClearFooterCommandProperty = AvaloniaProperty.Register<Ribbon, ICommand>(nameof(ClearFooterCommand), coerce: CoerceClearFooterCommand);

	/// <summary>Identifies the ContextualTabGroups dependency property.</summary>
	public static readonly StyledProperty<System.Collections.IList> ContextualTabGroupsProperty = AvaloniaProperty.Register<Ribbon, System.Collections.IList>(nameof(ContextualTabGroups));

	/// <summary>Identifies the FooterContent dependency property.</summary>
	public static readonly StyledProperty<object?> FooterContentProperty = AvaloniaProperty.Register<Ribbon, object?>(nameof(FooterContent));

	/// <summary>
	/// Internal property holding the footer control. Its change handler receives the event args, so
	/// the old and new controls are both available when the footer is swapped.
	/// </summary>
	internal static readonly StyledProperty<RibbonFooterControl?> FooterControlProperty = AvaloniaProperty.Register<Ribbon, RibbonFooterControl?>(nameof(FooterControl));

	/// <summary>Identifies the GroupLabelMode attached property.</summary>
	public static readonly AttachedProperty<RibbonGroupLabelMode> GroupLabelModeProperty = AvaloniaProperty.RegisterAttached<Visual, RibbonGroupLabelMode>("GroupLabelMode", typeof(Ribbon), RibbonGroupLabelMode.Default);

	/// <summary>Identifies the IsAnimationEnabled dependency property.</summary>
	public new static readonly StyledProperty<bool> IsAnimationEnabledProperty = Themes.ThemeProperties.IsAnimationEnabledProperty.AddOwner<Ribbon>();

	/// <summary>Identifies the IsCollapsed dependency property.</summary>
	public static readonly StyledProperty<bool> IsCollapsedProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsCollapsed), false);

	/// <summary>Identifies the IsCollapsible dependency property.</summary>
	public static readonly StyledProperty<bool> IsCollapsibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsCollapsible), true);

	/// <summary>Identifies the IsContentContainerVisible dependency property.</summary>
	public static readonly StyledProperty<bool> IsContentContainerVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsContentContainerVisible), true);

	/// <summary>Identifies the IsOptionsButtonVisible dependency property.</summary>
	public static readonly StyledProperty<bool> IsOptionsButtonVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsOptionsButtonVisible), true);

	/// <summary>Identifies the ItemContainerTemplateSelector dependency property.</summary>
	public new static readonly StyledProperty<IItemContainerTemplateSelector?> ItemContainerTemplateSelectorProperty = BarControlService.ItemContainerTemplateSelectorProperty.AddOwner<Ribbon>();

	/// <summary>Identifies the IsFooterSeparatorVisible dependency property.</summary>
	public static readonly StyledProperty<bool> IsFooterSeparatorVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsFooterSeparatorVisible), false);

	/// <summary>Identifies the IsFooterVisible dependency property.</summary>
	public static readonly StyledProperty<bool> IsFooterVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsFooterVisible), false);

	/// <summary>Identifies the LayoutMode attached property.</summary>
	public static readonly AttachedProperty<RibbonLayoutMode> LayoutModeProperty = AvaloniaProperty.RegisterAttached<Visual, RibbonLayoutMode>("LayoutMode", typeof(Ribbon), RibbonLayoutMode.Classic);

	/// <summary>Identifies the OptionsButtonKeyTipText dependency property.</summary>
	public static readonly StyledProperty<string?> OptionsButtonKeyTipTextProperty = AvaloniaProperty.Register<Ribbon, string?>(nameof(OptionsButtonKeyTipText), "ZR");

	/// <summary>Identifies the OptionsButtonLabel dependency property.</summary>
	public static readonly StyledProperty<string?> OptionsButtonLabelProperty = AvaloniaProperty.Register<Ribbon, string?>(nameof(OptionsButtonLabel));

	/// <summary>Identifies the OptionsButtonToolTip dependency property.</summary>
	public static readonly StyledProperty<object?> OptionsButtonToolTipProperty = AvaloniaProperty.Register<Ribbon, object?>(nameof(OptionsButtonToolTip));

	/// <summary>
	/// Internal property holding the application button control. Its change handler is attached in
	/// RegisterApplicationButtonClassHandlers rather than directly in the static constructor.
	/// </summary>
	internal static readonly StyledProperty<RibbonApplicationButton?> ApplicationButtonProperty = AvaloniaProperty.Register<Ribbon, RibbonApplicationButton?>(nameof(ApplicationButton));

	/// <summary>Identifies the ApplicationButtonContent dependency property.</summary>
	public static readonly StyledProperty<object?> ApplicationButtonContentProperty = AvaloniaProperty.Register<Ribbon, object?>(nameof(ApplicationButtonContent), coerce: CoerceApplicationButtonContent);

	/// <summary>Identifies the ApplicationButtonTheme dependency property.</summary>
	public static readonly StyledProperty<ControlTheme> ApplicationButtonThemeProperty = AvaloniaProperty.Register<Ribbon, ControlTheme>(nameof(ApplicationButtonTheme));

	/// <summary>
	/// Internal property holding the backstage control. Its change handler is registered alongside
	/// the application button handlers, and it receives both old and new values.
	/// </summary>
	internal static readonly StyledProperty<RibbonBackstage?> BackstageProperty = AvaloniaProperty.Register<Ribbon, RibbonBackstage?>(nameof(Backstage));

	/// <summary>Identifies the BackstageContent dependency property.</summary>
	public static readonly StyledProperty<object?> BackstageContentProperty = AvaloniaProperty.Register<Ribbon, object?>(nameof(BackstageContent));

	/// <summary>Identifies the BackstageTheme dependency property.</summary>
	public static readonly StyledProperty<ControlTheme> BackstageThemeProperty = AvaloniaProperty.Register<Ribbon, ControlTheme>(nameof(BackstageTheme));

	/// <summary>Identifies the IsApplicationButtonVisible dependency property.</summary>
	public static readonly StyledProperty<bool> IsApplicationButtonVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsApplicationButtonVisible), true);

	/// <summary>Identifies the RoutedEvent IsCollapsedChangedEvent.</summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsCollapsedChangedEvent = RoutedEvent.Register<Ribbon, RoutedEventArgs>(nameof(IsCollapsedChanged), RoutingStrategies.Bubble);

	/// <summary>Identifies the RoutedEvent IsMinimizedChangedEvent.</summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsMinimizedChangedEvent = RoutedEvent.Register<Ribbon, RoutedEventArgs>(nameof(IsMinimizedChanged), RoutingStrategies.Bubble);

	/// <summary>Identifies the IsMinimizable dependency property.</summary>
	public static readonly StyledProperty<bool> IsMinimizableProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsMinimizable), true);

	/// <summary>Identifies the IsMinimized dependency property.</summary>
	public static readonly StyledProperty<bool> IsMinimizedProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsMinimized), false, coerce: CoerceIsMinimized);

	/// <summary>Identifies the IsMinimizedPopupOpen dependency property.</summary>
	public static readonly StyledProperty<bool> IsMinimizedPopupOpenProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsMinimizedPopupOpen), false);

	/// <summary>Identifies the AllowExternalQuickAccessToolBarHost dependency property.</summary>
	public static readonly StyledProperty<bool> AllowExternalQuickAccessToolBarHostProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(AllowExternalQuickAccessToolBarHost), false);

	/// <summary>Identifies the AllowLabelsOnQuickAccessToolBar dependency property.</summary>
	public static readonly StyledProperty<bool> AllowLabelsOnQuickAccessToolBarProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(AllowLabelsOnQuickAccessToolBar), false);

	/// <summary>Identifies the IsQuickAccessToolBarSeparatorVisible dependency property.</summary>
	public static readonly StyledProperty<bool> IsQuickAccessToolBarSeparatorVisibleProperty = AvaloniaProperty.Register<Ribbon, bool>(nameof(IsQuickAccessToolBarSeparatorVisible), false);

	/// <summary>Identifies the QuickAccessToolBarContent dependency property.</summary>
	public static readonly StyledProperty<object?> QuickAccessToolBarContentProperty = AvaloniaProperty.Register<Ribbon, object?>(nameof(QuickAccessToolBarContent), coerce: CoerceQuickAccessToolBarContent);

	/// <summary>
	/// Internal property holding the quick access toolbar. CoerceQuickAccessToolBarMode reads it,
	/// so while it is null the mode always resolves to None.
	/// </summary>
	internal static readonly StyledProperty<RibbonQuickAccessToolBar?> QuickAccessToolBarProperty = AvaloniaProperty.Register<Ribbon, RibbonQuickAccessToolBar?>(nameof(QuickAccessToolBar));

	/// <summary>Identifies the QuickAccessToolBarLocation dependency property.</summary>
	public static readonly StyledProperty<RibbonQuickAccessToolBarLocation> QuickAccessToolBarLocationProperty = AvaloniaProperty.Register<Ribbon, RibbonQuickAccessToolBarLocation>(nameof(QuickAccessToolBarLocation), RibbonQuickAccessToolBarLocation.Above);

	/// <summary>Identifies the QuickAccessToolBarMode dependency property.</summary>
	public static readonly StyledProperty<RibbonQuickAccessToolBarMode> QuickAccessToolBarModeProperty = AvaloniaProperty.Register<Ribbon, RibbonQuickAccessToolBarMode>(nameof(QuickAccessToolBarMode), RibbonQuickAccessToolBarMode.Visible, coerce: CoerceQuickAccessToolBarMode);

	/// <summary>Identifies the QuickAccessToolBarTheme dependency property.</summary>
	public static readonly StyledProperty<ControlTheme> QuickAccessToolBarThemeProperty = AvaloniaProperty.Register<Ribbon, ControlTheme>(nameof(QuickAccessToolBarTheme));

	/// <summary>Identifies the TabRowToolBarContent dependency property.</summary>
	public static readonly StyledProperty<object?> TabRowToolBarContentProperty = AvaloniaProperty.Register<Ribbon, object?>(nameof(TabRowToolBarContent));

	/// <summary>
	/// Internal property holding the tab row toolbar. Its change handler gets the event args, so
	/// the previous toolbar can be told apart from the new one.
	/// </summary>
	internal static readonly StyledProperty<RibbonTabRowToolBar?> TabRowToolBarProperty = AvaloniaProperty.Register<Ribbon, RibbonTabRowToolBar?>(nameof(TabRowToolBar));

	/// <summary>Identifies the TabRowToolBarTheme dependency property.</summary>
	public static readonly StyledProperty<ControlTheme> TabRowToolBarThemeProperty = AvaloniaProperty.Register<Ribbon, ControlTheme>(nameof(TabRowToolBarTheme));

	/// <summary>Identifies the RoutedEvent QuickAccessToolBarItemAddingEvent.</summary>
	public static readonly RoutedEvent QuickAccessToolBarItemAddingEvent = RoutedEvent.Register<Ribbon, RibbonQuickAccessToolBarItemAddingEventArgs>("QuickAccessToolBarItemAdding", RoutingStrategies.Bubble);

	/// <summary>Identifies the RoutedEvent QuickAccessToolBarItemAddedEvent.</summary>
	public static readonly RoutedEvent QuickAccessToolBarItemAddedEvent = RoutedEvent.Register<Ribbon, RibbonQuickAccessToolBarItemAddedEventArgs>("QuickAccessToolBarItemAdded", RoutingStrategies.Bubble);

	/// <summary>Identifies the RoutedEvent QuickAccessToolBarLocationChangedEvent.</summary>
	public static readonly RoutedEvent QuickAccessToolBarLocationChangedEvent = RoutedEvent.Register<Ribbon, RoutedEventArgs>(nameof(QuickAccessToolBarLocationChanged), RoutingStrategies.Bubble);

	/// <summary>Identifies the RoutedEvent QuickAccessToolBarModeChangedEvent.</summary>
	public static readonly RoutedEvent QuickAccessToolBarModeChangedEvent = RoutedEvent.Register<Ribbon, RoutedEventArgs>(nameof(QuickAccessToolBarModeChanged), RoutingStrategies.Bubble);

	/// <summary>
	/// Static field initializers run before this body, so every property and routed event
	/// referenced here is already registered when its Changed stream is subscribed to.
	/// </summary>
	static Ribbon()
    {
		// Registers MenuOpening with Ribbon as owner and bubbling routing, so a menu-opening
		// notification raised inside a ribbon travels up through its ancestors.
		MenuOpeningEvent = RoutedEvent.Register<Ribbon, BarMenuEventArgs>("MenuOpening", RoutingStrategies.Bubble);

		// Both helpers only attach class handlers. Calling them here means their subscriptions
		// exist before any Ribbon instance can raise a property change.
		RegisterApplicationButtonClassHandlers();
		// IsMinimized gets a second class handler on the footer-visibility line below, so each
		// IsMinimized change runs both OnIsMinimizedPropertyValueChanged and
		// UpdateFooterVisibility.
		RegisterMinimizeClassHandlers();

		// Makes every Ribbon the root of its own key tip scope by default, without changing the
		// default for other control types.
		KeyTipService.IsRootKeyTipScopeProperty.OverrideDefaultValue<Ribbon>(true);

		// Handlers whose second lambda parameter is named b ignore the change arguments and
		// re-read current state inside the instance method instead.
		AllowExternalQuickAccessToolBarHostProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnAllowExternalQuickAccessToolBarHostPropertyValueChanged());
		// This handler gets the change args, so it can work with both the old and the new
		// contextual tab group list.
		ContextualTabGroupsProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnContextualTabGroupsPropertyValueChanged(e));
		FooterContentProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnFooterContentPropertyValueChanged());
		FooterControlProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnFooterControlPropertyValueChanged(e));
		IsCollapsedProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnIsCollapsedPropertyValueChanged());
		// Footer visibility depends on two inputs, IsFooterVisible here and IsMinimized on the
		// next line, and both funnel into the same recompute method.
		IsFooterVisibleProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.UpdateFooterVisibility());
		IsMinimizedProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.UpdateFooterVisibility());
		ItemContainerTemplateSelectorProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnItemContainerTemplateSelectorPropertyValueChanged());
		// LayoutMode is attached and registered on Visual, but this class handler fires only when
		// the target is a Ribbon. It then invalidates measure for every visual in the same
		// template, because a layout mode change can alter their sizes.
		LayoutModeProperty.Changed.AddClassHandler<Ribbon>((x, b) => VisualExtensions.InvalidateMeasureForAllVisualsInSameTemplate(x));
		QuickAccessToolBarContentProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnQuickAccessToolBarContentPropertyValueChanged());
		QuickAccessToolBarLocationProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnQuickAccessToolBarLocationPropertyValueChanged());
		QuickAccessToolBarModeProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnQuickAccessToolBarModePropertyValueChanged());
		// Changing the quick access toolbar control can change what CoerceQuickAccessToolBarMode
		// returns, since that coercion tests this property for null.
		QuickAccessToolBarProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnQuickAccessToolBarPropertyValueChanged(e));
		TabRowToolBarProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnTabRowToolBarPropertyValueChanged(e));
		TabRowToolBarContentProperty.Changed.AddClassHandler<Ribbon>((x, b) => x.OnTabRowToolBarContentPropertyValueChanged());
	}

	/// <summary>
	/// Ensures a Ribbon never stores a null ClearFooterCommand when a null value is coerced. A null
	/// value is replaced by a command the ribbon builds for itself, and each null coercion builds a
	/// new one.
	/// </summary>
	private static ICommand CoerceClearFooterCommand(AvaloniaObject obj, ICommand b)
	{
		// If the target is not a Ribbon, there is nothing to build a command from, so the null
		// passes through unchanged.
		if (b is null && obj is Ribbon ribbon)
			return ribbon.CreateClearFooterCommand();
		return b;
	}

	/// <summary>
	/// Returns the Avalonia.Visual's LayoutMode property.
	/// </summary>
	/// <param name="obj">The Avalonia.AvaloniaObject to get the property for.</param>
	/// <returns>The property's value.</returns>
	internal static RibbonLayoutMode GetLayoutMode(AvaloniaObject obj) => obj.GetValue(LayoutModeProperty);

	/// <summary>
	/// Groups the handlers for the application button, its content, the backstage and the backstage
	/// content. Every one of them delegates to an instance method on the Ribbon whose value
	/// changed.
	/// </summary>
	private static void RegisterApplicationButtonClassHandlers()
	{
		ApplicationButtonProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnApplicationButtonPropertyValueChanged(e));
		ApplicationButtonContentProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnApplicationButtonContentPropertyValueChanged());
		BackstageProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnBackstagePropertyValueChanged(e));
		BackstageContentProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnBackstageContentPropertyValueChanged());
	}

	/// <summary>
	/// A null ApplicationButtonContent becomes a new RibbonApplicationButton. Two separate null
	/// assignments therefore produce two different button instances, and any non-null content is
	/// kept as given.
	/// </summary>
	private static object? CoerceApplicationButtonContent(AvaloniaObject obj, object? value)
	{
		if (value is null)
			return new RibbonApplicationButton();
		return value;
	}

	/// <summary>
	/// Attaches handlers for IsMinimized and IsMinimizedPopupOpen. These run in addition to the
	/// footer-visibility handler on IsMinimized registered in the static constructor.
	/// </summary>
	private static void RegisterMinimizeClassHandlers()
	{
		IsMinimizedProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnIsMinimizedPropertyValueChanged());
		IsMinimizedPopupOpenProperty.Changed.AddClassHandler<Ribbon>((x, e) => x.OnIsMinimizedPopupOpenPropertyValueChanged());
	}

	/// <summary>
	/// Returns false whenever the target is not a Ribbon or its canMinimize flag is false.
	/// Otherwise the requested value is kept. For example, with canMinimize false, setting
	/// IsMinimized to true stores false; with it true, true is kept.
	/// </summary>
	private static bool CoerceIsMinimized(AvaloniaObject obj, bool b)
	{
		// The null-conditional access with ?? false makes a non-Ribbon target behave like a ribbon
		// that cannot minimize, rather than failing.
		if (!((obj as Ribbon)?.canMinimize ?? false))
			return false;
		return b;
	}

	/// <summary>
	/// A null QuickAccessToolBarContent becomes a new RibbonQuickAccessToolBar, so the content slot
	/// always holds a value after coercion. Each null assignment creates another instance.
	/// </summary>
	private static object? CoerceQuickAccessToolBarContent(AvaloniaObject obj, object? b)
	{
		if (b == null)
			return new RibbonQuickAccessToolBar();
		return b;
	}

	/// <summary>
	/// The target must be a Ribbon, because the cast is unchecked and any other type throws.
	/// Coercion never upgrades a mode; it only lowers it to None.
	/// </summary>
	private static RibbonQuickAccessToolBarMode CoerceQuickAccessToolBarMode(AvaloniaObject obj, RibbonQuickAccessToolBarMode value)
	{
		// With no quick access toolbar, any requested mode, including Visible, resolves to None.
		// Once a toolbar is assigned, the requested mode is returned unchanged.
		if (((Ribbon)obj).QuickAccessToolBar == null)
			return RibbonQuickAccessToolBarMode.None;
		return value;
	}
}
