namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Layout;
using Primitives;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a templated group of comparably sized <see cref="Avatar"/> controls.
/// </summary>
[TemplatePart("PART_OverflowPanel", typeof(Panel))]
[TemplatePart("PART_OverflowButton", typeof(global::Avalonia.Controls.Button))]
public class AvatarGroup : ItemsControl, IOverflowingItemsControl {

	private bool isOverflowed;
	private global::Avalonia.Controls.Button? overflowButton;
	private Panel? overflowPanel;

	/// <summary>
	/// The DependencyProperty for the <see cref="IsOverflowed"/> property.
	/// </summary>
	public static readonly DirectProperty<AvatarGroup, bool> IsOverflowedProperty =
		AvaloniaProperty.RegisterDirect<AvatarGroup, bool>(nameof(IsOverflowed), static i => i.IsOverflowed);

	/// <summary>
	/// The DependencyProperty for the <see cref="ItemLength"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ItemLengthProperty =
		AvaloniaProperty.Register<AvatarGroup, double>(nameof(ItemLength), 40d);

	/// <summary>
	/// The DependencyProperty for the <see cref="MaxInlineCount"/> property.
	/// </summary>
	public static readonly StyledProperty<int> MaxInlineCountProperty =
		AvaloniaProperty.Register<AvatarGroup, int>(nameof(MaxInlineCount), int.MaxValue);

	/// <summary>
	/// The DependencyProperty for the <see cref="Orientation"/> property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<AvatarGroup, Orientation>(nameof(Orientation));

	/// <summary>
	/// The DependencyProperty for the OverflowedItemCount property.
	/// </summary>
	public static readonly StyledProperty<int> OverflowedItemCountProperty =
		OverflowingItemsControlPanelBase.OverflowedItemCountProperty.AddOwner<AvatarGroup>();

	/// <summary>
	/// The DependencyProperty for the OverflowKind property.
	/// </summary>
	public static readonly StyledProperty<AvatarGroupOverflowKind> OverflowKindProperty =
		AvaloniaProperty.Register<AvatarGroup, AvatarGroupOverflowKind>("OverflowKind", AvatarGroupOverflowKind.Popup);

	/// <summary>
	/// The DependencyProperty for the OverflowOrientation property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OverflowOrientationProperty =
		AvaloniaProperty.Register<AvatarGroup, Orientation>("OverflowOrientation");

	/// <summary>
	/// The DependencyProperty for the OverflowStringFormat property.
	/// </summary>
	public static readonly StyledProperty<string?> OverflowStringFormatProperty =
		AvaloniaProperty.Register<AvatarGroup, string?>("OverflowStringFormat", "+{0}");

	/// <summary>
	/// The DependencyProperty for the <see cref="OverlapPercentage"/> property.
	/// </summary>
	public static readonly StyledProperty<double> OverlapPercentageProperty =
		AvaloniaProperty.Register<AvatarGroup, double>(nameof(OverlapPercentage), 0.2d);

	static AvatarGroup() {
		ItemLengthProperty.Changed.AddClassHandler<AvatarGroup, double>((x, e) => {
			x.OnOverflowPropertyChanged();
		});

		MaxInlineCountProperty.Changed.AddClassHandler<AvatarGroup, int>((x, e) => {
			x.OnOverflowPropertyChanged();
		});

		OrientationProperty.Changed.AddClassHandler<AvatarGroup, Orientation>((x, e) => {
			x.OnOverflowPropertyChanged();
		});

		OverflowedItemCountProperty.Changed.AddClassHandler<AvatarGroup, int>((x, e) => {
			x.OnOverflowedItemCountChanged();
		});

		OverflowKindProperty.Changed.AddClassHandler<AvatarGroup, AvatarGroupOverflowKind>((x, e) => {
			x.OnOverflowKindPropertyChanged();
		});

		OverlapPercentageProperty.Changed.AddClassHandler<AvatarGroup, double>((x, e) => {
			x.OnOverflowPropertyChanged();
		});
	}

	bool IOverflowingItemsControl.CanOverflow {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => OverflowKind == AvatarGroupOverflowKind.Popup;
	}

	Panel IOverflowingItemsControl.OverflowPanel {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => overflowPanel!;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOverflowedItemCountChanged() {
		var count = OverflowedItemCount;
		IsOverflowed = (count > 0);
		if (overflowButton != null)
			overflowButton.Content = string.Format(CultureInfo.CurrentCulture, OverflowStringFormat ?? "{0}", count);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOverflowKindPropertyChanged() => OnOverflowPropertyChanged();

	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOverflowPropertyChanged() {
		ItemsPanelRoot?.InvalidateMeasure();
		overflowPanel?.InvalidateMeasure();
	}

	/// <summary>
	/// Gets a value indicating whether one or more items are overflowing.
	/// </summary>
	public bool IsOverflowed {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => isOverflowed;
		private set => SetAndRaise(IsOverflowedProperty, ref isOverflowed, value);
	}

	/// <summary>
	/// Gets the value representing the length of the item.
	/// The default value is <c>40</c>.
	/// </summary>
	public double ItemLength {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => GetValue(ItemLengthProperty);
	}

	/// <summary>
	/// Gets or sets the maximum number of items to be displayed before clipping occurs when
	/// <see cref="OverflowKindProperty"/> is <see cref="AvatarGroupOverflowKind.Clip"/> or when the pop-up overflow is open.
	/// The default value is <see cref="Int32.MaxValue"/>.
	/// </summary>
	public int MaxInlineCount {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => GetValue(MaxInlineCountProperty);
		set => SetValue(MaxInlineCountProperty, value);
	}

	/// <summary>
	/// Gets the <see cref="global::Avalonia.Layout.Orientation"/> for how items are displayed.
	/// The default value is <see cref="Orientation.Horizontal"/>.
	/// </summary>
	public Orientation Orientation {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => GetValue(OrientationProperty);
	}

	/// <summary>
	/// Gets the overlap percentage amount as a decimal between 0 and 1.
	/// The default value is <c>0.2</c>.
	/// </summary>
	public double OverlapPercentage {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => GetValue(OverlapPercentageProperty);
	}

	/// <summary>
	/// Gets the number of items that are in the overflow.
	/// </summary>
	public int OverflowedItemCount => GetValue(OverflowedItemCountProperty);

	/// <summary>
	/// Gets or sets how the items that do not fit are handled: in <see cref="AvatarGroupOverflowKind.Popup"/> they move into the pop-up
	/// of the overflow button; in <see cref="AvatarGroupOverflowKind.Clip"/> only those beyond <see cref="MaxInlineCount"/> do, and the rest are clipped.
	/// The default value is <see cref="AvatarGroupOverflowKind.Popup"/>.
	/// </summary>
	public AvatarGroupOverflowKind OverflowKind {
		get => GetValue(OverflowKindProperty);
		set => SetValue(OverflowKindProperty, value);
	}

	/// <summary>
	/// Gets or sets the orientation of the items in the overflow pop-up.
	/// </summary>
	public Orientation OverflowOrientation {
		get => GetValue(OverflowOrientationProperty);
		set => SetValue(OverflowOrientationProperty, value);
	}

	/// <summary>
	/// Gets or sets the format of the overflow button's text, whose argument is the number of overflowed items.
	/// The default value is <c>+{0}</c>.
	/// </summary>
	public string? OverflowStringFormat {
		get => GetValue(OverflowStringFormatProperty);
		set => SetValue(OverflowStringFormatProperty, value);
	}

	/// <inheritdoc/>
	protected override global::Avalonia.Controls.Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) => new Avatar();

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) => NeedsContainer<Avatar>(item, out recycleKey);

	/// <inheritdoc/>
	protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		overflowButton = e.NameScope.Find<global::Avalonia.Controls.Button>("PART_OverflowButton");
		overflowPanel = e.NameScope.Find<Panel>("PART_OverflowPanel");
		OnOverflowedItemCountChanged();
		OnOverflowPropertyChanged();
	}

}
