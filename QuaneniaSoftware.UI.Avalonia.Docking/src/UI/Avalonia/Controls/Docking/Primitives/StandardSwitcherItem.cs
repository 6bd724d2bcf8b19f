using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

/// <summary>
/// Represents an item within a <see cref="StandardSwitcher"/>.
/// </summary>
[PseudoClasses(":selected")]
public class StandardSwitcherItem : ContentControl {
	/// <summary>
	/// Identifies the <see cref="IsSelected"/> property.
	/// </summary>
	public static readonly StyledProperty<bool> IsSelectedProperty = SelectingItemsControl.IsSelectedProperty.AddOwner<StandardSwitcherItem>();

	/// <summary>
	/// This is null when DataContext is not a DockingWindow.
	/// </summary>
	internal DockingWindow ContextWindow => DataContext as DockingWindow;

	/// <summary>
	/// Initializes the static members of the <see cref="StandardSwitcherItem"/> class.
	/// </summary>
	static StandardSwitcherItem() {
		// A class handler keeps the :selected pseudo-class in step with every IsSelected change,
		// whether it comes from the setter, a binding or a style.
		IsSelectedProperty.Changed.AddClassHandler<StandardSwitcherItem>((x, e) => x.IsSelectedChanged());
	}

	private void IsSelectedChanged() {
		PseudoClassExtensions.SetPseudoClass(PseudoClasses, ":selected", IsSelected);
	}

	/// <summary>
	/// Creates <see cref="AutomationPeer"/>.
	/// </summary>
	/// <returns>The <see cref="AutomationPeer"/>.</returns>
	protected override AutomationPeer OnCreateAutomationPeer() => new StandardSwitcherItemAutomationPeer(this);

	/// <summary>
	/// Invoked when an unhandled <see cref="InputElement.PointerPressedEvent"/> attached event reaches an element in its route that is derived from this class.
	/// Implement this method to add class handling for this event.
	/// </summary>
	/// <param name="e">The <see cref="PointerPressedEventArgs"/> that contains the event data.</param>
	protected override void OnPointerPressed(PointerPressedEventArgs e) {
		// Selection happens on press, before the base handler runs. An item outside a
		// StandardSwitcher does nothing here.
		this.FindAncestorOfType<StandardSwitcher>()?.SelectTool(this);

		base.OnPointerPressed(e);
	}

	/// <summary>
	/// Invoked when an unhandled <see cref="InputElement.PointerReleasedEvent"/> attached event reaches an element in its route that is derived from this class.
	/// Implement this method to add class handling for this event.
	/// </summary>
	/// <param name="e">The <see cref="PointerReleasedEventArgs"/> that contains the event data.</param>
	protected override void OnPointerReleased(PointerReleasedEventArgs e) {
		StandardSwitcher? standardSwitcher = this.FindAncestorOfType<StandardSwitcher>();
		// IsOpen == true is false both when no switcher is found and when it is closed, so the
		// null-forgiving dereference below only runs with a switcher present.
		var isPopup = standardSwitcher?.IsOpen == true;
		if (isPopup) {
			standardSwitcher!.Close();
		}

		base.OnPointerReleased(e);
	}

	/// <summary>
	/// Gets or sets a value indicating whether the <see cref="StandardSwitcherItem"/> is selected.
	/// </summary>
	public bool IsSelected {
		get => GetValue(IsSelectedProperty);
		set => SetValue(IsSelectedProperty, value);
	}
}
