namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Presenters;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.Styling;
using global::Avalonia.VisualTree;
using System;

public partial class SegmentedBar {

	private ScrollableOverflowPresenter? overflowPresenter;
	private ItemsPresenter? itemsPresenter;
	private ContentPresenter? selectionPresenter;

	/// <summary>
	/// Gets or sets a value indicating whether the selection indicator animates its moves.
	/// </summary>
	public bool IsAnimationEnabled {
		get => GetValue(IsAnimationEnabledProperty);
		set => SetValue(IsAnimationEnabledProperty, value);
	}

	/// <summary>
	/// Gets or sets the theme of the scroll buttons.
	/// </summary>
	public ControlTheme? ScrollButtonTheme {
		get => GetValue(ScrollButtonThemeProperty);
		set => SetValue(ScrollButtonThemeProperty, value);
	}

	/// <summary>
	/// Gets or sets the template of the selection indicator.
	/// </summary>
	public IDataTemplate? SelectionTemplate {
		get => GetValue(SelectionTemplateProperty);
		set => SetValue(SelectionTemplateProperty, value);
	}

	/// <summary>
	/// Gets or sets the spacing between the items.
	/// </summary>
	public double Spacing {
		get => GetValue(SpacingProperty);
		set => SetValue(SpacingProperty, value);
	}

	/// <inheritdoc/>
	protected override Size ArrangeOverride(Size finalSize) {
		var size = base.ArrangeOverride(finalSize);
		UpdateLayoutOfParts();
		return size;
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) => new SegmentedBarItem();

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) => NeedsContainer<SegmentedBarItem>(item, out recycleKey);

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
		base.OnApplyTemplate(e);
		overflowPresenter = e.NameScope.Find<ScrollableOverflowPresenter>("PART_OverflowPresenter");
		itemsPresenter = e.NameScope.Find<ItemsPresenter>("PART_ItemsPresenter");
		selectionPresenter = e.NameScope.Find<ContentPresenter>("PART_SelectionPresenter");
		UpdatePseudoClasses();
	}

	/// <inheritdoc/>
	protected override void OnGotFocus(GotFocusEventArgs e) {
		base.OnGotFocus(e);
		if (e.NavigationMethod == NavigationMethod.Directional)
			e.Handled = UpdateSelectionFromEventSource(e.Source);
	}

	/// <inheritdoc/>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		base.OnPointerPressed(e);
		if ((e.Source is Visual source) && e.GetCurrentPoint(source).Properties.IsLeftButtonPressed)
			e.Handled = UpdateSelectionFromEventSource(e.Source);
	}

	/// <inheritdoc/>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == SelectedIndexProperty)
			InvalidateArrange();
	}

	/// <summary>
	/// Tells the overflow presenter the length of the items, and moves the selection indicator over the selected item.
	/// </summary>
	private void UpdateLayoutOfParts() {
		if (itemsPresenter == null)
			return;

		var extent = 0.0;
		foreach (var container in GetRealizedContainers()) {
			if (container.IsVisible && (container.TranslatePoint(new Point(container.Bounds.Width, container.Bounds.Height), itemsPresenter) is { } end))
				extent = Math.Max(extent, this.GetOrientedValue(end.X, end.Y));
		}
		if (overflowPresenter != null)
			overflowPresenter.ChildExtent = extent;

		if (selectionPresenter == null)
			return;
		var selected = ContainerFromIndex(SelectedIndex);
		var origin = (selected != null) && (selectionPresenter.GetVisualParent() is Visual parent) ? selected.TranslatePoint(default, parent) : null;
		selectionPresenter.IsVisible = origin.HasValue;
		if (origin is { } position) {
			selectionPresenter.Margin = new Thickness(position.X, position.Y, 0, 0);
			selectionPresenter.Width = selected!.Bounds.Width;
			selectionPresenter.Height = selected.Bounds.Height;
		}
	}

	/// <summary>
	/// Updates the pseudo-classes of the orientation.
	/// </summary>
	private void UpdatePseudoClasses() {
		PseudoClasses.Set(":horizontal", Orientation == Orientation.Horizontal);
		PseudoClasses.Set(":vertical", Orientation == Orientation.Vertical);
	}

}
