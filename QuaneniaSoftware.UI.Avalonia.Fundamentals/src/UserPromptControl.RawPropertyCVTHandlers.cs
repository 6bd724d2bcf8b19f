namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System;

public partial class UserPromptControl {

	// Events
	/// <summary>
	/// Occurs when the user has responded to a prompt.
	/// </summary>
	public event EventHandler<UserPromptResponseEventArgs>? Responding;
	
	
	/// <summary>
	/// Raises the <see cref="Responding"/> event.
	/// </summary>
	/// <param name="parameter">The response parameter.</param>
	/// <param name="isCanceled">Whether the response was canceled.</param>
	private void OnResponding(ref object? parameter, out bool isCanceled) {
		isCanceled = false;
		// All subscribers share one args object, so a later handler sees, and can override, an
		// earlier one's Cancel or Response.
		if (this.Responding is EventHandler<UserPromptResponseEventArgs> handler) {
			var args = new UserPromptResponseEventArgs() { Response = parameter };
			handler(this, args);
			isCanceled = args.Cancel;
			// A replaced response is taken only when the response is not canceled.
			if (!args.Cancel)
				parameter = args.Response;
		}
	}}
