namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using System;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;

/// <summary>
/// Provides event data for the <see cref="KeyTipService.KeyTipInvokedEvent"/> event.
/// </summary>
public class KeyTipInvokedEventArgs : RoutedEventArgs {
	private bool _canRestoreFocus;
	private Action? _popScopeAction;
	private InputElement? _targetScope;

	/// <summary>
	/// Initializes a new instance of the <see cref="KeyTipInvokedEventArgs"/> class.
	/// </summary>
	public KeyTipInvokedEventArgs() {
		this.RoutedEvent = KeyTipService.KeyTipInvokedEvent;
	}

	/// <summary>
	/// Gets or sets a value indicating whether focus can be restored afterwards.
	/// </summary>
	/// <value>
	/// <c>true</c> if focus can be restored afterwards; otherwise, <c>false</c>.
	/// </value>
	public bool CanRestoreFocus {
		get => _canRestoreFocus;
		set => _canRestoreFocus = value;
	}

	/// <summary>
	/// Gets or sets the action to invoke when the scope should be popped.
	/// </summary>
	public Action? PopScopeAction {
		get => _popScopeAction;
		set => _popScopeAction = value;
	}

	/// <summary>
	/// Gets or sets the target scope to use for key tips.
	/// </summary>
	public InputElement? TargetScope {
		get => _targetScope;
		set => _targetScope = value;
	}
}
