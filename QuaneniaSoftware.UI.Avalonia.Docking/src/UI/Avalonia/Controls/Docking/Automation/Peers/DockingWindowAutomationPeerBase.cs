namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Automation.Provider;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="DockingWindow"/>.  
	/// </summary>
	public abstract class DockingWindowAutomationPeerBase : ContentControlAutomationPeer, IInvokeProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockingWindowAutomationPeerBase"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		protected DockingWindowAutomationPeerBase(DockingWindow owner)
			: base(owner)
		{
		}

		#region IInvokeProvider Implementation

		void IInvokeProvider.Invoke()
		{
			if (!this.IsEnabled())
				throw new ElementNotEnabledException();

			if (this.Owner is DockingWindow dockingWindow)
			{
				if (dockingWindow.DockSite != null)
				{
					dockingWindow.Activate(true);
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Pane;
		}

		/// <summary>
		/// Gets the name of the control that is associated with automation.
		/// </summary>
		/// <returns>
		/// The name of the control as a <see langword="string"/>.
		/// </returns>
		protected override string? GetClassNameCore()
		{
			return this.Owner.GetType().Name;
		}

		/// <summary>
		/// Gets the text label of the automation peer.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> containing a label for the control represented by this <see cref="AutomationPeer"/>.
		/// </returns>
		protected override string? GetNameCore()
		{
			var text = (this.Owner as DockingWindow)?.Title;
			if (!string.IsNullOrEmpty(text))
				return text;
			return base.GetNameCore();
		}
	}
}
