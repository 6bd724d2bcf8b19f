/*
 * Represents the document area as a docked container that holds the workspace and no docking
 * windows, with a 50×50 minimum and an adjustable docked size. Its content is expected to be an
 * MDI host, which receives the workspace's dock host whenever either the host or the content
 * changes.
 */
using System.Collections.Generic;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the area of a dock host that holds the MDI host of the documents; it takes the space the tool windows leave.
	/// </summary>
	public class Workspace : ContentControl, IDockedContainer
	{
		private DockHost dockHost;
		/// <summary>
		/// Starting docked size until the layout assigns one.
		/// </summary>
		private Size dockedSize = new Size(200, 200);

		/// <summary>Gets the <see cref="DockHost"/> to which the workspace belongs.</summary>
		public DockHost DockHost => dockHost;

		bool IDockedContainer.ContainsDockingWindows => false;

		bool IDockedContainer.ContainsWorkspace => true;

		Size IDockedContainer.DockedSize { get => dockedSize; set => dockedSize = value; }

		DockHost IDockedContainer.DockHost
		{
			get => dockHost;
			set
			{
				dockHost = value;
				// Only an MDI host as content receives the dock host; other content is left alone.
				if (Content is IMdiHost mdiHost)
					mdiHost.DockHost = value;
			}
		}

		Size IDockedContainer.MaxSize => new Size(double.PositiveInfinity, double.PositiveInfinity);

		Size IDockedContainer.MinSize => new Size(50, 50);

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => Content is ITreeNode node ? new[] { node } : System.Array.Empty<ITreeNode>();

		int IDockedContainer.GetVisibleToolWindowContainerCount() => 0;

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property != ContentProperty)
				return;
			// When attached to a dock site, the docking manager handles the swap from old to new
			// MDI host; without a site, the new host just receives the dock host, if one is set.
			if (dockHost?.DockSite is { } dockSite)
				dockSite.DockingManager.ChangeMdiHost(dockHost, change.OldValue as IMdiHost, change.NewValue as IMdiHost);
			else if (change.NewValue is IMdiHost mdiHost && dockHost != null)
				mdiHost.DockHost = dockHost;
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new WorkspaceAutomationPeer(this);
	}
}
