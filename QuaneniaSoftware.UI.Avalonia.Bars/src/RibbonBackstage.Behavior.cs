using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RibbonBackstage
{
	private RibbonBackstageCloseButton? closeButton;
	private Ribbon? ribbon;

	#region Properties

	/// <summary>Gets or sets whether the user may close the backstage.</summary>
	public bool CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }

	/// <summary>Gets or sets whether the first tab is selected when the backstage opens.</summary>
	public bool CanSelectFirstTabOnOpen { get => GetValue(CanSelectFirstTabOnOpenProperty); set => SetValue(CanSelectFirstTabOnOpenProperty, value); }

	/// <summary>Gets where the backstage is placed in the header list of a parent backstage.</summary>
	public RibbonBackstageHeaderAlignment HeaderAlignment => GetValue(HeaderAlignmentProperty);

	/// <summary>Gets or sets the background of the header list.</summary>
	public IBrush? HeaderBackground { get => GetValue(HeaderBackgroundProperty); set => SetValue(HeaderBackgroundProperty, value); }

	/// <summary>Gets or sets whether the close button is shown.</summary>
	public bool IsCloseButtonVisible { get => GetValue(IsCloseButtonVisibleProperty); set => SetValue(IsCloseButtonVisibleProperty, value); }

	/// <summary>Gets or sets whether the backstage is open.</summary>
	public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

	/// <summary>Gets or sets the maximum width of the header list.</summary>
	public double MaxHeaderWidth { get => GetValue(MaxHeaderWidthProperty); set => SetValue(MaxHeaderWidthProperty, value); }

	/// <summary>Gets or sets the minimum width of the header list.</summary>
	public double MinHeaderWidth { get => GetValue(MinHeaderWidthProperty); set => SetValue(MinHeaderWidthProperty, value); }

	/// <summary>Gets the ribbon that owns the backstage.</summary>
	public Ribbon? Ribbon { get => this.ribbon; private set => this.SetAndRaise(RibbonProperty, ref this.ribbon, value); }

	/// <summary>Gets whether the quick access toolbar of the ribbon is hidden while the backstage is open: it is when the backstage covers the window from its overlay layer.</summary>
	internal bool ShouldHideQuickAccessToolBarWhenOpen => this.GetVisualParent() is OverlayLayer;

	#endregion

	#region Events

	/// <summary>Occurs when <see cref="IsOpen"/> changes.</summary>
	public event EventHandler<RoutedEventArgs>? IsOpenChanged { add => AddHandler(IsOpenChangedEvent, value); remove => RemoveHandler(IsOpenChangedEvent, value); }

	#endregion

	#region Methods

	/// <summary>
	/// Sets where the specified header item is placed in the header list.
	/// </summary>
	/// <param name="obj">The header item.</param>
	/// <param name="value">The alignment.</param>
	public static void SetHeaderAlignment(AvaloniaObject obj, RibbonBackstageHeaderAlignment value) => obj.SetValue(HeaderAlignmentProperty, value);

	/// <summary>
	/// Leaves the keyboard navigation to the default.
	/// </summary>
	(bool handled, IInputElement? next) ICustomKeyboardNavigation.GetNext(IInputElement element, NavigationDirection direction) => (false, null);

	/// <summary>
	/// Closes the backstage, if the user may close it.
	/// </summary>
	private void Close()
	{
		if (this.CanClose)
			this.SetCurrentValue(IsOpenProperty, false);
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container)
	{
		BarsHelper.ClearCommonParentElementPropertyBindings(container);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Size MeasureOverride(Size availableSize)
	{
		// Over the window, the backstage fills the overlay layer that hosts it
		var size = base.MeasureOverride(availableSize);
		return ((this.GetVisualParent() is OverlayLayer) && !double.IsInfinity(availableSize.Width) && !double.IsInfinity(availableSize.Height)) ? availableSize : size;
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		// Header buttons are their own containers, beside the tabs
		if (item is RibbonBackstageHeaderButton)
		{
			recycleKey = null;
			return false;
		}
		return base.NeedsContainerOverride(item, index, out recycleKey);
	}

	/// <inheritdoc/>
	protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
	{
		base.OnApplyTemplate(e);

		if (this.closeButton is { } oldCloseButton)
			oldCloseButton.Click -= this.OnCloseButtonClick;
		this.closeButton = e.NameScope.Find<RibbonBackstageCloseButton>("PART_CloseButton");
		if (this.closeButton is { } newCloseButton)
			newCloseButton.Click += this.OnCloseButtonClick;
	}

	private void OnCloseButtonClick(object? sender, RoutedEventArgs e) => this.Close();

	/// <inheritdoc/>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		base.OnKeyDown(e);
		if (!e.Handled && (e.Key == Key.Escape) && (e.KeyModifiers == KeyModifiers.None) && this.CanClose)
		{
			this.Close();
			e.Handled = true;
		}
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		BarsHelper.BindToCommonPropertiesFromParentElement(container, this);
		base.PrepareContainerForItemOverride(container, item, index);
	}

	/// <summary>
	/// Shows the open backstage over the window of its ribbon, selecting its first tab and focusing it; hides it when closed.
	/// </summary>
	private void ProcessIsOpenChange()
	{
		var ribbon = this.Ribbon;
		if (this.IsOpen)
		{
			if (this.CanSelectFirstTabOnOpen && (this.Items.Cast<object?>().ToList().FindIndex(i => i is not RibbonBackstageHeaderButton) is var index and >= 0))
				this.SelectedIndex = index;

			if ((this.GetVisualParent() is null) && (ribbon is not null) && (TopLevel.GetTopLevel(ribbon) is { } topLevel) && (OverlayLayer.GetOverlayLayer(topLevel) is { } layer))
				layer.Children.Add(this);
			Dispatcher.UIThread.Post(() => (this.ContainerFromIndex(this.SelectedIndex) ?? this.GetFirstFocusableVisualDescendant())?.Focus(NavigationMethod.Tab), DispatcherPriority.Loaded);
		}
		else
		{
			var wasFocusWithin = this.IsFocusWithin();
			if (this.GetVisualParent() is OverlayLayer layer)
				layer.Children.Remove(this);
			if (wasFocusWithin && (ribbon?.ApplicationButton is { IsEffectivelyVisible: true } applicationButton))
				applicationButton.Focus(NavigationMethod.Tab);
		}

		this.IsVisible = this.IsOpen;
		ribbon?.QuickAccessToolBar?.CoerceValue(IsVisibleProperty);
		this.RaiseEvent(new RoutedEventArgs(IsOpenChangedEvent, this));
	}

	private void ProcessRootBarControlChange() => this.Ribbon = BarControlService.GetRootBarControl(this) as Ribbon;

	#endregion
}
