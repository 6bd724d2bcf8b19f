using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RibbonBackstage
{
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

	/// <summary>Gets whether the quick access toolbar of the ribbon is hidden while the backstage is open.</summary>
	internal bool ShouldHideQuickAccessToolBarWhenOpen => true;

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

	private void ProcessIsOpenChange()
	{
		if (this.IsOpen && this.CanSelectFirstTabOnOpen && (this.ItemCount > 0))
			this.SelectedIndex = 0;
		this.IsVisible = this.IsOpen;
		this.RaiseEvent(new RoutedEventArgs(IsOpenChangedEvent, this));
	}

	private void ProcessRootBarControlChange() => this.Ribbon = BarControlService.GetRootBarControl(this) as Ribbon;

	#endregion
}
