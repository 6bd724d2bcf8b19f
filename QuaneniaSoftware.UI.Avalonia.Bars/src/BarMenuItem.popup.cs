namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Interactivity;

partial class BarMenuItem
{
	/// <summary>
	/// Gets the <see cref="Popup"/>.
	/// </summary>
	/// <value>The <c>Popup</c> control.</value>
	internal Popup? Popup { get; private set; }

	/// <summary>
	/// Attempts to open the optional popup.
	/// </summary>
	private bool OpenPopup()
	{
		// Execute the popup opening command, if any
		CommandHelper.Invoke(
			PopupOpeningCommand,
			CommandParameter,
			CommandOperation.Execute);

		// Invoke the event, allowing the menu to potentially be cancelled
		var e = new CancelRoutedEventArgs(SubmenuOpeningEvent, this);
		// The command has already run, so it executes even if a handler cancels opening.
		OnSubmenuOpening(e);

		// The root bar control is asked only when no handler has cancelled. Its refusal cancels
		// the opening as well.
		if (!e.Cancel)
		{
			var menuHost = BarControlService.GetRootBarControl(this);
			if (menuHost != null)
				e.Cancel = !menuHost.NotifyMenuOpening(this);
		}

		return !e.Cancel;
	}
}
