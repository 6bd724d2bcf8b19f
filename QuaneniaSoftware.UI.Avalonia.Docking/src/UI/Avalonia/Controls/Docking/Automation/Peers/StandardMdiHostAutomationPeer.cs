namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using System.Collections.Generic;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Controls;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="StandardMdiHost"/>.
	/// </summary>
	public class StandardMdiHostAutomationPeer : ControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StandardMdiHostAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public StandardMdiHostAutomationPeer(StandardMdiHost owner)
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
		/// Gets the collection of child elements of the <see cref="AvaloniaObject"/> type that are associated with this <see cref="AutomationPeer"/>.
		/// </summary>
		/// <returns>
		/// The collection of child elements.
		/// </returns>
		protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		{
			List<AutomationPeer>? children = null;

			if (this.Owner is StandardMdiHost standardMdiHost)
			{
				foreach (var item in standardMdiHost.Windows)
				{
					if (item != null)
					{
						var peer = CreatePeerForElement(item);
						if (peer != null)
						{
							children ??= new List<AutomationPeer>();
							children.Add(peer);
						}
					}
				}
			}

			return children?.AsReadOnly();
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
			return "standard mdi host";
		}
	}
}
