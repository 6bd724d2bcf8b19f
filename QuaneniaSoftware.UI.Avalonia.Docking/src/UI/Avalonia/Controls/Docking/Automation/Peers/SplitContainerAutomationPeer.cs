namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="SplitContainer"/>.
	/// </summary>
	public class SplitContainerAutomationPeer : ControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SplitContainerAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public SplitContainerAutomationPeer(SplitContainer owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Group;
		}

		/// <summary>
		/// Gets the name of the control that is associated with automation.
		/// </summary>
		/// <returns>
		/// The name of the control as a string.
		/// </returns>
		protected override string? GetClassNameCore()
		{
			return this.Owner.GetType().Name;
		}

		/// <summary>
		/// Gets a name of the <see cref="AutomationControlType"/> that is returned by <see cref="AutomationPeer.GetAutomationControlTypeCore"/>.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> that contains the control type.
		/// </returns>
		protected override string? GetLocalizedControlTypeCore()
		{
			return "split container";
		}
	}
}
