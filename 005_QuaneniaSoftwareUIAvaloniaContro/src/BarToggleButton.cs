namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

#region Using Directives

using System;
using System.Runtime.CompilerServices;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Interactivity;
using global::Avalonia.Controls.Metadata;

#endregion

/// <summary>
/// Represents a button that behaves like a check box.
/// </summary>
[PseudoClasses(":checked", ":unchecked")]
public class BarToggleButton : BarButton {
	/// <summary>
	/// Identifies the <see cref="BarControlService.IsCheckedProperty"/> dependency property.
	/// </summary>
	public static readonly StyledProperty<bool> IsCheckedProperty = BarControlService.IsCheckedProperty.AddOwner<BarToggleButton>();

	/// <summary>
	/// Identifies the <c>IsCheckedChanged</c> routed event.
	/// </summary>
	public static readonly RoutedEvent<RoutedEventArgs> IsCheckedChangedEvent = RoutedEvent.Register<BarToggleButton, RoutedEventArgs>("IsCheckedChanged",
		RoutingStrategies.Bubble
	);
	
	/// <summary>
	/// Initializes the static instance of the <see cref="BarToggleButton"/> class.
	/// </summary>
	static BarToggleButton() {
		IsCheckedProperty.Changed.AddClassHandler<BarToggleButton>((x, e) => x.OnIsCheckedChanged());
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnIsCheckedChanged() {
		throw new NotSupportedException("Linked away");
	}
	
}
