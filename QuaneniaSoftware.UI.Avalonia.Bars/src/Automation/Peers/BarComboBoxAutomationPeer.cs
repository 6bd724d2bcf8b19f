using System.Collections.Generic;
using System.Linq;
using Avalonia.Automation;
using Avalonia.Automation.Peers;
using Avalonia.Automation.Provider;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers {
	/// <summary>
	/// Represents a <see cref="BarGalleryBaseAutomationPeer"/> specifically for a <see cref="BarComboBox"/>.
	/// </summary>
	public class BarComboBoxAutomationPeer : BarGalleryBaseAutomationPeer, IExpandCollapseProvider, IValueProvider {

		/// <summary>
		/// Initializes a new instance of the <see cref="BarComboBoxAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		public BarComboBoxAutomationPeer(BarComboBox owner) : base(owner) {
		}
		
		/// <summary>
		/// Hides all nodes, controls, or content that are descendants of the control.
		/// </summary>
		void IExpandCollapseProvider.Collapse() {
			if (this.IsEnabled() == false)
				throw new ElementNotEnabledException();

			if (this.Owner is BarComboBox comboBox)
				comboBox.IsPopupOpen = false;
		}

		/// <summary>
		/// Displays all child nodes, controls, or content of the control.
		/// </summary>
		void IExpandCollapseProvider.Expand() {
			if (this.IsEnabled() == false)
				throw new ElementNotEnabledException();

			if (this.Owner is BarComboBox comboBox)
				comboBox.IsPopupOpen = true;
		}

		/// <summary>
		/// Gets an indication of whether the UI is expanded, collapsed, or in a transition state.
		/// </summary>
		ExpandCollapseState IExpandCollapseProvider.ExpandCollapseState {
			get {
				var result = (this.Owner as BarComboBox)?.IsPopupOpen ?? false;
				return result ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed;
			}
		}

		/// <summary>
		/// Gets whether expanding shows a menu; the drop-down of a combo box is a list, not a menu.
		/// </summary>
		bool IExpandCollapseProvider.ShowsMenu => false;

		internal void RaiseExpandCollapseStatePropertyChangedAutomationEvent(bool isPopupOpen) {
			this.RaisePropertyChangedEvent(ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty, isPopupOpen ? ExpandCollapseState.Collapsed : ExpandCollapseState.Expanded, isPopupOpen ? ExpandCollapseState.Expanded : ExpandCollapseState.Collapsed);
		}

		/// <summary>
		/// Gets the collection of child elements of the <see cref="BarComboBoxAutomationPeer" />.
		/// </summary>
		/// <returns>A list of child elements.</returns>
		protected override IReadOnlyList<AutomationPeer> GetChildrenCore() {
			var result = base.GetChildrenCore()?.ToList();
			if (this.Owner is BarComboBox comboBox) {

				// Include the text box
				var textBox = comboBox.TextBox;
				if (textBox?.IsVisible == true) {
					var automationPeer = ControlAutomationPeer.CreatePeerForElement(textBox);
					if (automationPeer != null) {
						result ??= new List<AutomationPeer>();
						result.Add(automationPeer);
					}
				}
				
				// Include the drop-down button
				var dropDownButton = comboBox.DropDownButton;
				if (dropDownButton?.IsVisible == true) {
					var automationPeer = ControlAutomationPeer.CreatePeerForElement(dropDownButton);
					if (automationPeer != null) {
						result ??= new List<AutomationPeer>();
						result.Add(automationPeer);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Gets the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns></returns>
		protected override AutomationControlType GetAutomationControlTypeCore() {
			return AutomationControlType.ComboBox;
		}

		/// <summary>
		/// Must be overridden in derived classes to return a string that represents the control type that is overridden by a custom automation peer.
		/// </summary>
		/// <returns>A string that contains the localized control type.</returns>
		protected override string GetLocalizedControlTypeCore() {
			return "bar combobox";
		}

		/// <summary>
		/// Gets a value indicating whether the value of a control is read-only.
		/// </summary>
		/// <value>true if the value of the control is read-only; false if it can be modified.</value>
		public bool IsReadOnly {
			get => (this.Owner as BarComboBox)?.IsReadOnly ?? false;
		}

		/// <summary>
		/// Sets the value of a control.
		/// </summary>
		/// <param name="value">The value to set for the control.</param>
		public void SetValue(string value) {
			if (this.Owner is BarComboBox comboBox) {
				comboBox.Text = value;
				comboBox.CommitText();
			}
		}

		/// <summary>
		/// Gets the value of the control.
		/// </summary>
		/// <value>The value of the control.</value>
		public string Value {
			get => (this.Owner as BarComboBox)?.Text;
		}
	}
}
