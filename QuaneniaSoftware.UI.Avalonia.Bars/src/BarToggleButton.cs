namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

#region Using Directives

using System;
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

	/// <summary>
	/// Initializes a new instance of the <see cref="BarToggleButton"/> class.
	/// </summary>
	public BarToggleButton() {
		this.UpdatePseudoClasses();
	}

	/// <summary>
	/// Gets or sets whether the button is checked.
	/// </summary>
	/// <value><see langword="true"/> if the button is checked; otherwise, <see langword="false"/>.</value>
	public bool IsChecked {
		get => this.GetValue(IsCheckedProperty);
		set => this.SetValue(IsCheckedProperty, value);
	}

	/// <summary>
	/// Occurs when the value of <see cref="IsChecked"/> changes.
	/// </summary>
	public event EventHandler<RoutedEventArgs>? IsCheckedChanged {
		add => this.AddHandler(IsCheckedChangedEvent, value);
		remove => this.RemoveHandler(IsCheckedChangedEvent, value);
	}

	/// <summary>
	/// Toggles <see cref="IsChecked"/>, then runs the command, when the button is clicked.
	/// </summary>
	protected override void OnClick() {
		this.SetCurrentValue(IsCheckedProperty, !this.IsChecked);
		base.OnClick();
	}

	private void OnIsCheckedChanged() {
		this.UpdatePseudoClasses();
		this.RaiseEvent(new RoutedEventArgs(IsCheckedChangedEvent, this));
	}

	private void UpdatePseudoClasses() {
		this.PseudoClasses.SetWorkaround(":checked", this.IsChecked);
		this.PseudoClasses.SetWorkaround(":unchecked", !this.IsChecked);
	}
	
}
