using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers {
	/// <summary>
	/// Represents a <see cref="TextBoxAutomationPeer"/> specifically for a <see cref="BarComboBoxEmbeddedTextBox"/>.
	/// </summary>
	public class BarComboBoxEmbeddedTextBoxAutomationPeer : TextBoxAutomationPeer, IExpandCollapseProvider {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="BarComboBoxEmbeddedTextBoxAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public BarComboBoxEmbeddedTextBoxAutomationPeer(Primitives.BarComboBoxEmbeddedTextBox owner) : base(owner) {
		}
		
		/// <summary>
		/// Hides all nodes, controls, or content that are descendants of the control.
		/// </summary>
		void IExpandCollapseProvider.Collapse() {
			if (this.IsEnabled() == false)
				throw new ElementNotEnabledException();

			if (this.BarComboBox is BarComboBox comboBox)
				comboBox.IsPopupOpen = false;
		}

		/// <summary>
		/// Displays all child nodes, controls, or content of the control.
		/// </summary>
		void IExpandCollapseProvider.Expand() {
			if (this.IsEnabled() == false)
				throw new ElementNotEnabledException();

			if (this.BarComboBox is BarComboBox comboBox)
				comboBox.IsPopupOpen = true;
		}

		/// <summary>
		/// Gets an indication of whether the UI is expanded, collapsed, or in a transition state.
		/// </summary>
		ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState {
			get {
				var result = this.BarComboBox?.IsPopupOpen ?? false;
				return result ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
			}
		}

		/// <summary>
		/// Gets whether expanding shows a menu; the drop-down of a combo box is a list, not a menu.
		/// </summary>
		bool IExpandCollapseProvider.ShowsMenu => false;

		private BarComboBox BarComboBox => ((Primitives.BarComboBoxEmbeddedTextBox)this.Owner).TemplatedParent as BarComboBox;

		private AutomationPeer BarComboBoxAutomationPeer {
			get {
				var result = this.BarComboBox;
				return (result != null) ? FromElement(result) : null;
			}
		}

		/// <summary>
		/// Gets the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns></returns>
		protected override AutomationControlType GetAutomationControlTypeCore() {
			return AutomationControlType.ComboBox;
		}

		/// <summary>
		/// Gets the help text of the element that is associated with this automation peer.
		/// </summary>
		/// <returns></returns>
		protected override string GetHelpTextCore() {
			var result = this.BarComboBoxAutomationPeer?.GetHelpText();
			return result ?? base.GetHelpTextCore();
		}
		
		/// <summary>
		/// Gets the text label of the element that is associated with this automation peer.
		/// </summary>
		/// <returns></returns>
		protected override string GetNameCore() {
			var result = this.BarComboBoxAutomationPeer?.GetName();
			return result ?? base.GetNameCore();
		}
		
		/// <summary>
		/// Must be overridden in derived classes to return a string that represents the control type that is overridden by a custom automation peer.
		/// </summary>
		/// <returns>A string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore() {
			return "bar combobox";
		}
	}
}
