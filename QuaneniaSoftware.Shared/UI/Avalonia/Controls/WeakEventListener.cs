using System;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Relays an event to an instance that it holds weakly, so that the event source does not keep the instance alive.
/// </summary>
/// <typeparam name="TInstance">The type of the instance that handles the event.</typeparam>
/// <typeparam name="TEventArgs">The type of the event arguments.</typeparam>
public class WeakEventListener<TInstance, TEventArgs> where TInstance : class {

	private readonly WeakReference<TInstance> instanceReference;
	private Action<TInstance, object?, TEventArgs>? onEventAction;
	private Action<WeakEventListener<TInstance, TEventArgs>>? eventUnsubscriber;

	/// <summary>
	/// Initializes a new instance of the <see cref="WeakEventListener{TInstance, TEventArgs}"/> class.
	/// </summary>
	/// <param name="instance">The instance that handles the event.</param>
	/// <param name="onEventAction">The action that handles the event: instance, sender, event arguments.</param>
	/// <param name="eventUnsubscriber">The action that removes <see cref="OnEvent"/> from the event.</param>
	public WeakEventListener(TInstance instance, Action<TInstance, object?, TEventArgs> onEventAction, Action<WeakEventListener<TInstance, TEventArgs>> eventUnsubscriber) {
		instanceReference = new WeakReference<TInstance>(instance ?? throw new ArgumentNullException(nameof(instance)));
		this.onEventAction = onEventAction;
		this.eventUnsubscriber = eventUnsubscriber;
	}

	/// <summary>
	/// Removes the listener from the event.
	/// </summary>
	public void Detach() {
		var unsubscriber = eventUnsubscriber;
		eventUnsubscriber = null;
		onEventAction = null;
		unsubscriber?.Invoke(this);
	}

	/// <summary>
	/// Handles the event: relays it to the instance, or detaches the listener if the instance is gone.
	/// </summary>
	/// <param name="sender">The event source.</param>
	/// <param name="e">The event arguments.</param>
	public void OnEvent(object? sender, TEventArgs e) {
		if (instanceReference.TryGetTarget(out var instance))
			onEventAction?.Invoke(instance, sender, e);
		else
			Detach();
	}

}
