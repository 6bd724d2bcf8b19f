using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Metadata;
using Avalonia.Styling;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a control that displays a segmented bar.
/// </summary>
[PseudoClasses(":horizontal", ":vertical")]
[TemplatePart(Name = "PART_OverflowPresenter", Type = typeof(ScrollableOverflowPresenter))]
[TemplatePart(Name = "PART_SelectionPresenter", Type = typeof(ContentPresenter))]
[TemplatePart(Name = "PART_ItemsPresenter", Type = typeof(ItemsPresenter))]
public partial class SegmentedBar : SelectingItemsControl, IOrientedElement
{
	/// <summary>
	/// Identifies the <see cref="IsAnimationEnabled"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsAnimationEnabledProperty = ThemeProperties.IsAnimationEnabledProperty
		.AddOwner<SegmentedBar>();
	
	/// <summary>
	/// Identifies the <see cref="Orientation"/> property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty = AvaloniaProperty.Register<SegmentedBar, Orientation>(
		nameof(Orientation),
		defaultValue: Orientation.Horizontal);
	
	/// <summary>
	/// Identifies the <see cref="ScrollButtonTheme"/> property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme?> ScrollButtonThemeProperty = AvaloniaProperty.Register<SegmentedBar, ControlTheme?>(
		nameof(ScrollButtonTheme));
	
	/// <summary>
	/// Identifies the <see cref="SelectionTemplate"/> property.
	/// </summary>
	public static readonly StyledProperty<IDataTemplate?> SelectionTemplateProperty = AvaloniaProperty.Register<SegmentedBar, IDataTemplate?>(
		nameof(SelectionTemplate));
	
	/// <summary>
	/// Identifies the <see cref="Spacing"/> property.
	/// </summary>
	public static readonly StyledProperty<double> SpacingProperty = AvaloniaProperty.Register<SegmentedBar, double>(
		nameof(Spacing),
		0.0d);
	
	/// <summary>
	/// Initializes static members of the <see cref="SegmentedBar"/> class.
	/// </summary>
	static SegmentedBar()
	{
		SelectionModeProperty.OverrideDefaultValue<SegmentedBar>(SelectionMode.AlwaysSelected);
		KeyboardNavigation.TabNavigationProperty.OverrideDefaultValue(typeof(SegmentedBar), KeyboardNavigationMode.Contained);

		ItemContainerThemeProperty.Changed.AddClassHandler<SegmentedBar>((x, e) => x.OnItemContainerThemeChanged(e));
		OrientationProperty.Changed.AddClassHandler<SegmentedBar>((x, e) => x.OnOrientationChanged(e));
	}
	
	/// <summary>
	/// Called when an avalonia property is changed.
	/// </summary>
	/// <param name="c">The event data.</param>
	private void OnItemContainerThemeChanged(AvaloniaPropertyChangedEventArgs e) {
		InvalidateArrange();
	}
	
	/// <summary>
	/// Called when an avalonia property is changed.
	/// </summary>
	/// <param name="c">The event data.</param>
	private void OnOrientationChanged(AvaloniaPropertyChangedEventArgs e) {
		UpdatePseudoClasses();
	}
	
	/// <summary>
	/// Gets the orientation.
	/// </summary>
	public Orientation Orientation {
		get => GetValue(OrientationProperty);
	}
}
