using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers {
	/// <summary>
	/// Represents a <see cref="BarPopupButtonBaseAutomationPeer"/> specifically for a <see cref="Primitives.BarComboBoxDropDownButton"/>.
	/// </summary>
	public class BarComboBoxDropDownButtonAutomationPeer : BarPopupButtonBaseAutomationPeer {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarComboBoxDropDownButtonAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public BarComboBoxDropDownButtonAutomationPeer(Primitives.BarComboBoxDropDownButton owner) : base(owner) {
		}

		/// <summary>
		/// Must be overridden in derived classes to return a string that represents the control type that is overridden by a custom automation peer.
		/// </summary>
		/// <returns>A string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore() {
			return "bar combobox drop-down button";
		}
	}
}
