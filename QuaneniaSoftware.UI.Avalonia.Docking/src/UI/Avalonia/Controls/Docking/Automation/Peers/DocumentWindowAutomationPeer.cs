namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using global::Avalonia.Automation.Peers;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="DockingWindow"/>.  
	/// </summary>
	public class DocumentWindowAutomationPeer : DockingWindowAutomationPeerBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DocumentWindowAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public DocumentWindowAutomationPeer(DocumentWindow owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Gets a name of the <see cref="AutomationControlType"/> that is returned by <see cref="AutomationPeer.GetAutomationControlTypeCore"/>.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> that contains the control type.
		/// </returns>
		protected override string? GetLocalizedControlTypeCore()
		{
			return "document window";
		}
	}
}
