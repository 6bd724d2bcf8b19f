using System.Collections.ObjectModel;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.LogicalTree;
using global::Avalonia.Metadata;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a container that shows document windows as tabs within a <see cref="TabbedMdiHost"/>.
	/// </summary>
	public class TabbedMdiContainer : DockingWindowContainerBase, IDockTarget, IMdiWrapperContainer, IDockGuideTarget
	{
		/// <summary>Initializes a new instance of the <see cref="TabbedMdiContainer"/> class.</summary>
		public TabbedMdiContainer()
		{
			State = DockingWindowState.Document;
			SingleTabLayoutBehavior = SingleTabLayoutBehavior.Show;
		}

		/// <summary>Gets the windows hosted by the container.</summary>
		[Content]
		public ObservableCollection<DockingWindow> Windows => WindowsCore;

		/// <summary>Gets the MDI host in which the container lies.</summary>
		internal TabbedMdiHost MdiHost => this.FindLogicalAncestorOfType<TabbedMdiHost>() ?? this.FindAncestorOfType<TabbedMdiHost>();

		DockingWindowState IDockTarget.GetState(Dock? side) => DockingWindowState.Document;

		bool IMdiWrapperContainer.IsWrapper => false;

		IMdiHost IMdiWrapperContainer.MdiHost => MdiHost;

		bool IDockGuideTarget.HasDockGuides => true;

		bool IDockGuideTarget.RequiresReverseOrderInsertion => false;

		bool IDockGuideTarget.SupportsAttach(DockHost guestHost) => guestHost != null;

		bool IDockGuideTarget.SupportsInnerSideDock(DockHost guestHost) => guestHost != null;

		bool IDockGuideTarget.SupportsOuterSideDock(DockHost guestHost) => false;

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new TabbedMdiContainerAutomationPeer(this);
	}
}
