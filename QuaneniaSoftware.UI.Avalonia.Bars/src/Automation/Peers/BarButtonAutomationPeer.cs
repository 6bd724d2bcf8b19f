using System.Collections.Generic;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers {
	/// <summary>
	/// Represents a <see cref="ButtonAutomationPeer"/> specifically for a <see cref="BarButton"/>.
	/// </summary>
	public class BarButtonAutomationPeer : ButtonAutomationPeer {

		/// <summary>
		/// Initializes a new instance of the <see cref="BarButtonAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public BarButtonAutomationPeer(BarButton owner) : base(owner) {
		}

		/// <summary>
		/// Gets the automation identifier for the element associated with the owner.
		/// </summary>
		/// <returns></returns>
		protected override string GetAutomationIdCore() {
			return this.ResolveAutomationId(base.GetAutomationIdCore);
		}

		/// <summary>
		/// Gets the collection of child elements of the <see cref="ButtonAutomationPeer" />.
		/// </summary>
		/// <returns>A list of child elements.</returns>
		protected override IReadOnlyList<AutomationPeer> GetChildrenCore() {
			return null;
		}

		/// <summary>
		/// Gets the name of the class for the element associated with the owner.
		/// </summary>
		/// <returns></returns>
		protected override string GetClassNameCore() {
			return this.Owner.GetType().Name;
		}

		/// <summary>
		/// Must be overridden in derived classes to return a string that represents the control type that is overridden by a custom automation peer.
		/// </summary>
		/// <returns>A string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore() {
			return "bar button";
		}
	}
}
