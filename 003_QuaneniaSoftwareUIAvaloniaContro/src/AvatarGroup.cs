namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Layout;
using Primitives;
using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a templated group of comparably sized <see cref="Avatar"/> controls.
/// </summary>
[TemplatePart("PART_OverflowPanel", typeof(Panel))]
[TemplatePart("PART_OverflowButton", typeof(global::Avalonia.Controls.Button))]
public class AvatarGroup : ItemsControl, IOverflowingItemsControl {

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
		get => throw new NotSupportedException("Linked away");
	}

	Panel IOverflowingItemsControl.OverflowPanel {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => throw new NotSupportedException("Linked away");
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOverflowedItemCountChanged() => throw new NotSupportedException("Linked away");

	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOverflowKindPropertyChanged() => throw new NotSupportedException("Linked away");

	[MethodImpl(MethodImplOptions.NoInlining)]
	void OnOverflowPropertyChanged() => throw new NotSupportedException("Linked away");

	/// <summary>
	/// Gets a value indicating whether one or more items are overflowing.
	/// </summary>
	public bool IsOverflowed {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => throw new NotSupportedException("Linked away");
	}

	/// <summary>
	/// Gets the value representing the length of the item.
	/// The default value is <c>40</c>.
	/// </summary>
	public double ItemLength {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => throw new NotSupportedException("Linked away");
	}

	/// <summary>
	/// Gets the maximum number of items to be displayed before clipping occurs when
	/// <see cref="OverflowKindProperty"/> is <see cref="AvatarGroupOverflowKind.Clip"/> or when the pop-up overflow is open.
	/// The default value is <see cref="Int32.MaxValue"/>.
	/// </summary>
	public int MaxInlineCount {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => throw new NotSupportedException("Linked away");
	}

	/// <summary>
	/// Gets the <see cref="global::Avalonia.Layout.Orientation"/> for how items are displayed.
	/// The default value is <see cref="Orientation.Horizontal"/>.
	/// </summary>
	public Orientation Orientation {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => throw new NotSupportedException("Linked away");
	}

	/// <summary>
	/// Gets the overlap percentage amount as a decimal between 0 and 1.
	/// The default value is <c>0.2</c>.
	/// </summary>
	public double OverlapPercentage {
		[MethodImpl(MethodImplOptions.NoInlining)]
		get => throw new NotSupportedException("Linked away");
	}

}
