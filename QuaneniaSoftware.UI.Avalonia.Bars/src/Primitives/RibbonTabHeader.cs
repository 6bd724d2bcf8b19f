namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using QuaneniaSoftware;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Metadata;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;

/// <summary>
/// Represents the header of a <see cref="RibbonTabItem" />, which is always visible and always in the Ribbon tab strip.
/// </summary>
[ToolboxItem(false)]
[PseudoClasses(":truncated")]
[PseudoClasses(":contextual")]
[PseudoClasses(":selected")]
[TemplatePart("PART_SelectionElement", typeof(Control))]
public class RibbonTabHeader : TemplatedControl, ISupportsCoerceKeyTipText
{
	/// <summary>
	/// Identifies the <see cref="ContextualTabGroup" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<RibbonContextualTabGroup?> ContextualTabGroupProperty =
		AvaloniaProperty.Register<RibbonTabHeader, RibbonContextualTabGroup?>(nameof(ContextualTabGroup));

	/// <summary>
	/// Identifies the <see cref="IsContentTruncated" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsContentTruncatedProperty =
		AvaloniaProperty.Register<RibbonTabHeader, bool>(nameof(IsContentTruncated), false);

	/// <summary>
	/// Identifies the <see cref="IsContextualTab" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsContextualTabProperty =
		AvaloniaProperty.Register<RibbonTabHeader, bool>(nameof(IsContextualTab));

	/// <summary>
	/// Identifies the <c>IsFirstTabInContextualTabGroup</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsFirstTabInContextualTabGroupProperty =
		AvaloniaProperty.Register<RibbonTabHeader, bool>("IsFirstTabInContextualTabGroup");

	/// <summary>
	/// Identifies the <c>IsLastTabInContextualTabGroup</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsLastTabInContextualTabGroupProperty =
		AvaloniaProperty.Register<RibbonTabHeader, bool>("IsLastTabInContextualTabGroup");

	/// <summary>
	/// Identifies the <see cref="IsSelected" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSelectedProperty =
		SelectingItemsControl.IsSelectedProperty.AddOwner<RibbonTabHeader>();

	/// <summary>
	/// Identifies the <see cref="IsTabContentVisible" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsTabContentVisibleProperty =
		RibbonTabHeaderItemsControl.IsTabContentVisibleProperty.AddOwner<RibbonTabHeader>();

	/// <summary>
	/// Identifies the <c>Key</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyProperty =
		BarControlService.KeyProperty.AddOwner<RibbonTabHeader>();

	/// <summary>
	/// Identifies the <c>KeyTipText</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> KeyTipTextProperty =
		KeyTipService.KeyTipTextProperty.AddOwner<RibbonTabHeader>();

	/// <summary>
	/// Identifies the <see cref="Label" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> LabelProperty =
		BarControlService.LabelProperty.AddOwner<RibbonTabHeader>();
		
	/// <summary>
	/// Identifies the <see cref="MaxPaddingExtent" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> MaxPaddingExtentProperty =
		AvaloniaProperty.Register<RibbonTabHeader, double>(nameof(MaxPaddingExtent), 9.0);
		
	/// <summary>
	/// Identifies the <see cref="MinPaddingExtent" /> dependency property.
	/// </summary>
	public static readonly StyledProperty<double> MinPaddingExtentProperty =
		AvaloniaProperty.Register<RibbonTabHeader, double>(nameof(MinPaddingExtent), 4.0);

	/// <summary>
	/// Identifies the <c>ScreenTipFooter</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipFooterProperty =
		ScreenTipService.ScreenTipFooterProperty.AddOwner<RibbonTabHeader>();

	/// <summary>
	/// Identifies the <c>ScreenTipHeader</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<object?> ScreenTipHeaderProperty =
		ScreenTipService.ScreenTipHeaderProperty.AddOwner<RibbonTabHeader>();

	private double separatorOpacity = 0.0;
	
	/// <summary>
	/// Identifies the <see cref="SeparatorOpacity" /> dependency property.
	/// </summary>
	public static readonly DirectProperty<RibbonTabHeader, double> SeparatorOpacityProperty =
		AvaloniaProperty.RegisterDirect<RibbonTabHeader, double>(nameof(SeparatorOpacity), o => o.SeparatorOpacity);

	/// <summary>
	/// Identifies the <c>Title</c> dependency property.
	/// </summary>
	public static readonly StyledProperty<string?> TitleProperty =
		BarControlService.TitleProperty.AddOwner<RibbonTabHeader>();
	
	private Control? selectionElement;

    /// <devdoc>
    /// Initializes static members of the <see cref="RibbonTabHeader" /> class.
    /// </devdoc>
    static RibbonTabHeader()
    {
		FocusableProperty.OverrideDefaultValue<RibbonTabHeader>(true);
		
		ContextualTabGroupProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.OnContextualTabGroupPropertyChanged());
		IsContextualTabProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.UpdatePseudoClasses());
		IsContentTruncatedProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.UpdatePseudoClasses());
		IsPointerOverProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.OnIsPointerOverChanged());
		IsSelectedProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.UpdatePseudoClasses());
		IsTabContentVisibleProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.UpdatePseudoClasses());

		MaxPaddingExtentProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.InvalidateMeasureForVisualAncestorPath<RibbonTabHeaderItemsControlPanel>(true));
		MinPaddingExtentProperty.Changed.AddClassHandler<RibbonTabHeader>((x, _) => x.InvalidateMeasureForVisualAncestorPath<RibbonTabHeaderItemsControlPanel>(true));

		ScreenTipService.ConfigureScreenTipProperties<RibbonTabHeader>();
		
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RibbonTabHeader>((sender, e) => (sender as RibbonTabHeader)?.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RibbonTabHeader>((sender, e) => (sender as RibbonTabHeader)?.OnKeyTipOpening(e));

		InputElement.PointerPressedEvent.AddClassHandler<RibbonTabHeader>((sender, e) => {
			if (!e.Handled)
			{
				if (sender is RibbonTabHeader header && e.GetCurrentPoint(header).Properties.PointerUpdateKind is PointerUpdateKind.LeftButtonPressed)
				{
					e.Handled = true;
					header.Ribbon?.NotifyTabHeaderSelected(header, e.ClickCount);
				}
			}
		}, RoutingStrategies.Tunnel);
	}

    /// <devdoc>
    /// Initializes a new instance of the <see cref="RibbonTabHeader" /> class.
    /// </devdoc>
    public RibbonTabHeader()
    {
		this.UpdatePseudoClasses();
	}

	/// <summary>
	/// Measures the control by updating its value with the specified horizontal padding.
	/// </summary>
	/// <param name="availableSize">An <see cref="Size" /> that represents the available size.</param>
	/// <param name="horizontalPadding">A <see cref="double" /> representing the horizontal padding.</param>
	/// <returns>A <see cref="Size" /> that represents the desired size.</returns>
	internal Size MeasureWithHorizontalPadding(Size availableSize, double horizontalPadding)
	{
		var originalPadding = this.Padding;
		this.SetCurrentValue(PaddingProperty, new Thickness(horizontalPadding, originalPadding.Top, horizontalPadding, originalPadding.Bottom));

		this.Measure(availableSize);

		return this.DesiredSize;
	}

	private void OnContextualTabGroupPropertyChanged()
	{
		IsContextualTab = (this.ContextualTabGroup != null);
	}

	private void OnIsPointerOverChanged()
	{
		if (this.IsSelected)
		{
			this.Ribbon?.AnimateTabSelectionIndicator();
		}
	}

	private Ribbon? Ribbon
	{
		get
		{
			return BarControlService.GetRootBarControl(this) as Ribbon;
		}
	}

	RibbonTabItem? SelectedItem =>
		DataContext as RibbonTabItem;

	internal Control? SelectionElement
	{
		get
		{
			return selectionElement;
		}
		private set
		{
			this.selectionElement = value;
		}
	}

	private void UpdatePseudoClasses()
	{
		PseudoClasses.SetWorkaround(":contextual", IsContextualTab);
		PseudoClasses.SetWorkaround(":selected", IsSelected && IsTabContentVisible);
		PseudoClasses.SetWorkaround(":truncated", IsContentTruncated);
	}

	/// <summary>
	/// Gets the <see cref="RibbonContextualTabGroup" /> that contains the tab.
	/// </summary>
	public RibbonContextualTabGroup? ContextualTabGroup
	{
		get
		{
			return this.GetValue(ContextualTabGroupProperty);
		}
	}

	/// <summary>
	/// Gets a value indicating whether the content is truncated.
	/// </summary>
	public bool IsContentTruncated
	{
		get => this.GetValue(IsContentTruncatedProperty);
		internal set => this.SetValue(IsContentTruncatedProperty, value);
	}

	/// <summary>
	/// Gets a value indicating whether it is a contextual tab.
	/// </summary>
	public bool IsContextualTab
	{
		get
		{
			return this.GetValue(IsContextualTabProperty);
		}
		private set
		{
			this.SetValue(IsContextualTabProperty, value);
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether the header is selected.
	/// </summary>
	public bool IsSelected
	{
		get
		{
			return this.GetValue(IsSelectedProperty);
		}
		set
		{
			this.SetValue(IsSelectedProperty, value);
		}
	}

	/// <summary>
	/// Gets a value indicating whether the associated <see cref="RibbonTabItem" />'s tab content is visible.
	/// </summary>
	public bool IsTabContentVisible
	{
		get
		{
			return this.GetValue(IsTabContentVisibleProperty);
		}
	}

	/// <summary>
	/// Gets the text that is displayed on the header.
	/// </summary>
	public string? Label
	{
		get
		{
			return this.GetValue(LabelProperty);
		}
	}
	
	/// <summary>
	/// Gets the maximum padding extent (top, left, bottom, and right).
	/// </summary>
	public double MaxPaddingExtent
	{
		get
		{
			return this.GetValue(MaxPaddingExtentProperty);
		}
	}
	
	/// <summary>
	/// Gets the minimum padding extent (top, left, bottom, and right).
	/// </summary>
	public double MinPaddingExtent
	{
		get
		{
			return this.GetValue(MinPaddingExtentProperty);
		}
	}


    /// <devdoc>
    /// Called when the control template is applied.
    /// </devdoc>
    protected override void OnApplyTemplate(global::Avalonia.Controls.Primitives.TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

		SelectionElement = e.NameScope.Get<Control>("PART_SelectionElement");
    }

	/// <summary>
	/// Returns object representing the control for the purposes of automation.
	/// </summary>
	/// <returns>An automation peer for the control instance.</returns>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers.RibbonTabHeaderAutomationPeer(this);
	}
	
    /// <devdoc>
    /// Invoked whenever an unhandled <see cref="InputElement.GotFocusEvent" /> event reaches this class in its route.  Implement this method to add class handling for this event.
    /// </devdoc>
    protected override void OnGotFocus(GotFocusEventArgs e)
    {
        base.OnGotFocus(e);

		this.Ribbon?.NotifyTabHeaderFocused(this);
    }
    
    /// <devdoc>
    /// Invoked when an unhandled <see cref="InputElement.KeyDownEvent" /> attached routed event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
    /// </devdoc>
    protected override void OnKeyDown(global::Avalonia.Input.KeyEventArgs e)
    {
		base.OnKeyDown(e);
		
		if (!e.Handled)
		{
			switch (e.Key)
			{
				case global::Avalonia.Input.Key.Enter:
				case global::Avalonia.Input.Key.Space:
					this.Ribbon?.NotifyTabHeaderSelected(this, 0);
					break;
			}
		}
	}

	/// <summary>
	/// Called after <see cref="KeyTipService.KeyTipInvokedEvent" /> occurs.
	/// </summary>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e)
	{
		if (e.Source == this)
		{
			this.Focus(global::Avalonia.Input.NavigationMethod.Tab);
			e.Handled = true;
			e.TargetScope = this.SelectedItem;
			this.Ribbon?.NotifyTabHeaderSelected(this, 1);
		}
	}

	/// <summary>
	/// Called before <see cref="KeyTipService.KeyTipOpeningEvent" /> occurs.
	/// </summary>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e)
	{
		if (e.Source == this)
		{
			e.IsVisible = ScrollableOverflowPresenter.IsDescendantVisibleWithin(this);
			e.VerticalOffset = 2;
		}
	}

	/// <summary>
	/// Gets or sets the opacity to use when showing the separator indicating when the tab was selected.
	/// </summary>
	/// <remarks>
	/// This property is for internal use only.
	/// </remarks>
	public double SeparatorOpacity
	{
		get => this.separatorOpacity;
		internal set => this.SetAndRaise(SeparatorOpacityProperty, ref this.separatorOpacity, value);
	}

	/// <summary>
	/// Returns a <see cref="string" /> that represents the current <see cref="object" />.
	/// </summary>
	/// <returns>A <b>String</b> that represents the current <b>Object</b>.</returns>
	public override string ToString()
	{
		return this.GetType().FullName + "[Label='" + this.Label + "']";
	}
}
