#if AVALONIA_COMPAT || XPF_COMPAT
using System;
using Avalonia.Automation.Peers;
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives {
	/// <summary>
	/// Represents an <see cref="AdvancedTabStrip"/> tab item that contains a <see cref="DockingWindowContainer"/>.
	/// </summary>
	public class DockingWindowContainerTabItem : AdvancedTabItem {

		/// <summary>
		/// Returns class-specific implementations of <see cref="AutomationPeer"/>.
		/// </summary>
		/// <returns>The class-specific <see cref="AutomationPeer"/> subclass to return.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() {
			return new Automation.Peers.DockingWindowContainerTabItemAutomationPeer(this);
		}
		/// <inheritdoc/>
		protected override Type StyleKeyOverride {
			get { return typeof(AdvancedTabItem); }
		}
	}
}
#endif
