using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Threading;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives {
	/// <summary>
	/// Represents a button which creates a <see cref="RibbonTabItemOverflowMenu"/>.
	/// </summary>
	[ToolboxItem(false)]
	public class RibbonTabItemOverflowButton : BarPopupButtonBase {

		private List<IDisposable> ribbonTabItemOverflowButtonInfoBindings;

		/// <summary>
		/// Initializes static members of the <see cref="RibbonTabItemOverflowButton"/> class.
		/// </summary>
		static RibbonTabItemOverflowButton() {

			// Override default property values
			BarControlService.IsOverflowMenuItemHostProperty.OverrideDefaultValue<RibbonTabItemOverflowButton>(true);
			BarPopupButtonBase.KeyTipTextProperty.OverrideDefaultValue<RibbonTabItemOverflowButton>("00");

			// Configure for screen tips
			ScreenTipService.ConfigureScreenTipProperties<RibbonTabItemOverflowButton>();
		}
		
		private static void DisposeOfBindings(List<IDisposable> bindings) {
			if (bindings != null)
				foreach (var disposable in bindings)
					disposable?.Dispose();
		}

		/// <summary>
		/// Gets the <see cref="Ribbon"/> this object is associated with.
		/// </summary>
		/// <value>The <see cref="Ribbon"/> this object is associated with.</value>
		private Ribbon Ribbon => this.GetRootBarControl() as Ribbon;

		/// <summary>
		/// Occurs when the menu has closed.
		/// </summary>
		/// <param name="e">A <see cref="RoutedEventArgs"/> that contains event data.</param>
		protected override void OnClosed(RoutedEventArgs e) {
			var oldBindings = Interlocked.Exchange(ref this.ribbonTabItemOverflowButtonInfoBindings, null);
			if (oldBindings != null)
				Dispatcher.UIThread.InvokeAsync(() => DisposeOfBindings(oldBindings));
			
			base.OnClosed(e);
		}

		/// <summary>
		/// Returns class-specific <see cref="AutomationPeer"/> implementations for the Avalonia automation infrastructure.
		/// </summary>
		/// <returns>The class-specific <see cref="AutomationPeer"/> subclass to return.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new Automation.Peers.RibbonTabItemOverflowButtonAutomationPeer(this);
		}

		/// <summary>
		/// Occurs when one of the visible <see cref="KeyTip"/> objects is active and a new <see cref="KeyTip"/> is getting open.
		/// </summary>
		/// <param name="e">The <see cref="KeyTipOpeningEventArgs"/> instance containing the event data.</param>
		protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
			if (e.Source == this) {
				e.VerticalAlignment = KeyTipVerticalAlignment.KeyTipTopAtTargetBottom;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Raises the <see cref="BarPopupButtonBase.Opening"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CancelRoutedEventArgs"/> that contains event data.</param>
		protected override void OnOpening(CancelRoutedEventArgs e) {
			
			// Allow notification
			base.OnOpening(e);
			
			// If notification wasn't handled, use the default action
			if (e?.Handled == true) return;
			
			// Initialize the Ribbon overflow menu
			var bindings = this.Ribbon?.InitializeRibbonTabItemOverflowButtonMenu(this);
			var oldBindings = Interlocked.Exchange(ref this.ribbonTabItemOverflowButtonInfoBindings, bindings);
			DisposeOfBindings(oldBindings);
		}
	}
}
