using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Represents a presenter that scrolls its content along its orientation when the content does not fit,
/// with a scroll button at each end that shows while the content can scroll that way.
/// </summary>
/// <remarks>
/// The content is measured within the available size; a content that lays out beyond it tells its whole length
/// through <see cref="ChildExtent"/>.
/// </remarks>
[TemplatePart("PART_ContentPresenter", typeof(Control))]
[TemplatePart("PART_ScrollDecreaseButton", typeof(Button))]
[TemplatePart("PART_ScrollIncreaseButton", typeof(Button))]
public class ScrollableOverflowPresenter : ContentControl, IOrientedElement {

	private const double ScrollStep = 48;

	private Control? contentPart;
	private Button? decreaseButton;
	private Button? increaseButton;
	private double offset;

	#region Properties

	/// <summary>
	/// Identifies the <see cref="ChildExtent"/> property.
	/// </summary>
	public static readonly StyledProperty<double> ChildExtentProperty =
		AvaloniaProperty.Register<ScrollableOverflowPresenter, double>(nameof(ChildExtent));

	/// <summary>
	/// Identifies the <see cref="Orientation"/> property.
	/// </summary>
	public static readonly StyledProperty<Orientation> OrientationProperty =
		AvaloniaProperty.Register<ScrollableOverflowPresenter, Orientation>(nameof(Orientation));

	/// <summary>
	/// Identifies the <see cref="ScrollButtonTheme"/> property.
	/// </summary>
	public static readonly StyledProperty<ControlTheme?> ScrollButtonThemeProperty =
		AvaloniaProperty.Register<ScrollableOverflowPresenter, ControlTheme?>(nameof(ScrollButtonTheme));

	static ScrollableOverflowPresenter() {
		ClipToBoundsProperty.OverrideDefaultValue<ScrollableOverflowPresenter>(true);
		AffectsArrange<ScrollableOverflowPresenter>(ChildExtentProperty, OrientationProperty);
		RequestBringIntoViewEvent.AddClassHandler<ScrollableOverflowPresenter>((x, e) => x.OnRequestBringIntoView(e));
	}

	/// <summary>
	/// Gets or sets the length of the content along the orientation, where it lays out beyond the available size.
	/// </summary>
	public double ChildExtent {
		get => GetValue(ChildExtentProperty);
		set => SetValue(ChildExtentProperty, value);
	}

	/// <summary>
	/// Gets or sets the orientation along which the content scrolls.
	/// </summary>
	public Orientation Orientation {
		get => GetValue(OrientationProperty);
		set => SetValue(OrientationProperty, value);
	}

	/// <summary>
	/// Gets or sets the theme of the scroll buttons.
	/// </summary>
	public ControlTheme? ScrollButtonTheme {
		get => GetValue(ScrollButtonThemeProperty);
		set => SetValue(ScrollButtonThemeProperty, value);
	}

	private double ScrollableExtent => Math.Max(0, ChildExtent - this.GetSizeExtent(Bounds.Size));

	#endregion

	#region Events

	/// <summary>
	/// Occurs when the content scrolls.
	/// </summary>
	public event EventHandler<global::Avalonia.Interactivity.RoutedEventArgs>? ScrollOffsetChanged;

	#endregion

	#region Methods

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		var size = base.ArrangeOverride(finalSize);
		ScrollTo(offset);
		return size;
	}

	/// <summary>
	/// Returns whether the visual lies wholly within the visible part of the <see cref="ScrollableOverflowPresenter"/> that holds it.
	/// </summary>
	/// <param name="visual">The visual.</param>
	/// <returns><see langword="true"/> if no presenter holds the visual or the visual is scrolled into view; otherwise, <see langword="false"/>.</returns>
	public static bool IsDescendantVisibleWithin(Visual visual) {
		if (visual.FindAncestorOfType<ScrollableOverflowPresenter>() is not { } presenter)
			return true;
		return visual.TransformToVisual(presenter) is { } transform
			&& new Rect(presenter.Bounds.Size).Contains(new Rect(visual.Bounds.Size).TransformToAABB(transform));
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		if (decreaseButton != null)
			decreaseButton.Click -= OnScrollButtonClick;
		if (increaseButton != null)
			increaseButton.Click -= OnScrollButtonClick;
		contentPart = e.NameScope.Find<Control>("PART_ContentPresenter");
		decreaseButton = e.NameScope.Find<Button>("PART_ScrollDecreaseButton");
		increaseButton = e.NameScope.Find<Button>("PART_ScrollIncreaseButton");
		if (decreaseButton != null)
			decreaseButton.Click += OnScrollButtonClick;
		if (increaseButton != null)
			increaseButton.Click += OnScrollButtonClick;
	}

	/// <inheritdoc/>
	protected override void OnPointerWheelChanged(PointerWheelEventArgs e) {
		base.OnPointerWheelChanged(e);
		if (ScrollableExtent > 0) {
			ScrollTo(offset - (e.Delta.Y + e.Delta.X) * ScrollStep);
			e.Handled = true;
		}
	}

	private void OnRequestBringIntoView(RequestBringIntoViewEventArgs e) {
		if ((contentPart == null) || (e.TargetObject is not { } target) || (target.TransformToVisual(contentPart) is not { } transform))
			return;
		var rect = e.TargetRect.TransformToAABB(transform);
		// Keeps the target clear of the scroll buttons, which lie over the ends of the content
		var buttonExtent = Math.Max(this.GetSizeExtent(decreaseButton?.Bounds.Size ?? default), this.GetSizeExtent(increaseButton?.Bounds.Size ?? default));
		var start = this.GetOrientedValue(rect.X, rect.Y) - buttonExtent;
		var end = this.GetOrientedValue(rect.Right, rect.Bottom) + buttonExtent;
		var viewport = this.GetSizeExtent(Bounds.Size);
		if (end > offset + viewport)
			ScrollTo(end - viewport);
		if (start < offset)
			ScrollTo(start);
		e.Handled = true;
	}

	private void OnScrollButtonClick(object? sender, global::Avalonia.Interactivity.RoutedEventArgs e)
		=> ScrollTo(offset + (sender == decreaseButton ? -ScrollStep : ScrollStep));

	private void ScrollTo(double value) {
		var oldOffset = offset;
		offset = Math.Clamp(value, 0, ScrollableExtent);
		if (offset != oldOffset)
			ScrollOffsetChanged?.Invoke(this, new global::Avalonia.Interactivity.RoutedEventArgs());
		if (contentPart != null)
			contentPart.RenderTransform = new TranslateTransform(-this.GetOrientedValue(offset, 0), -this.GetOrientedValue(0, offset));
		if (decreaseButton != null)
			decreaseButton.IsVisible = offset > 0;
		if (increaseButton != null)
			increaseButton.IsVisible = offset < ScrollableExtent;
	}

	#endregion

}
