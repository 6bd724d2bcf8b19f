/*
 * Hosts document windows as tabs inside the tabbed MDI containers found among its descendants, and
 * passes its dock host down to every docked container beneath it. Windows enter through
 * RestoreToDefaultLocation, which picks a container or creates one as the child when none exists.
 * PrimaryWindow prefers the dock site's primary document if one of these containers holds it, else
 * the most recently active selected tab. Replacing Child re-applies the dock host so the new
 * subtree receives it too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Internal;
using global::Avalonia;
using global::Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents an MDI host that shows documents as tabs in one or more <see cref="TabbedMdiContainer"/> objects.
	/// </summary>
	public class TabbedMdiHost : Decorator, IMdiHost, IDockedContainer
	{
		private DockHost dockHost;
		private int suspendCount;

		/// <summary>Gets or sets the <see cref="DockHost"/> to which the host belongs.</summary>
		public DockHost DockHost
		{
			get => dockHost;
			set
			{
				dockHost = value;
				// Each descendant docked container gets the same host, so setting this once
				// reaches containers nested at any depth.
				foreach (var item in TreeSearch.FindDescendants<IDockedContainer>(this))
					item.GetNode().DockHost = value;
			}
		}

		/// <summary>Gets the <see cref="DockSite"/> to which the host belongs.</summary>
		public DockSite DockSite => dockHost?.DockSite;

		/// <summary>Gets the most recently active window of the host.</summary>
		public DockingWindow PrimaryWindow
		{
			get
			{
				var primary = DockSite?.PrimaryDocument;
				// The site's primary document counts only if one of this host's containers holds
				// it, since it may belong to another host.
				if (primary != null && GetContainers().Any(x => x.Windows.Contains(primary)))
					return primary;
				// Falls back to the newest selected tab, e.g. selections last active at 10:00 and
				// 10:05 yield the 10:05 one; null when no container has a selection.
				return GetContainers().Select(x => x.SelectedWindow).Where(x => x != null).OrderByDescending(x => x.LastActiveDateTime).FirstOrDefault();
			}
		}

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => Child is ITreeNode node ? new[] { node } : Array.Empty<ITreeNode>();

		bool IDockedContainer.ContainsDockingWindows => GetContainers().Any(x => x.Windows.Count > 0);

		bool IDockedContainer.ContainsWorkspace => false;

		/// <summary>
		/// Reports the current bounds as the docked size; assigned values are discarded.
		/// </summary>
		Size IDockedContainer.DockedSize { get => Bounds.Size; set { } }

		Size IDockedContainer.MaxSize => new Size(double.PositiveInfinity, double.PositiveInfinity);

		Size IDockedContainer.MinSize => default;

		int IDockedContainer.GetVisibleToolWindowContainerCount() => 0;

		/// <summary>Gets the tabbed MDI containers of the host.</summary>
		internal IEnumerable<TabbedMdiContainer> GetContainers() => TreeSearch.FindDescendants<TabbedMdiContainer>(this).Select(x => x.GetNode()).ToArray();

		/// <inheritdoc/>
		public void AddRange(IEnumerable<DockingWindow> windows)
		{
			foreach (var window in windows)
				RestoreToDefaultLocation(window);
		}

		/// <inheritdoc/>
		public void BringToFront(DockingWindow window)
		{
			if (window?.ParentContainer is TabbedMdiContainer container)
				container.SelectedWindow = window;
		}

		/// <inheritdoc/>
		IMdiHost IMdiHost.CloneForFloatingDockHost() => new TabbedMdiHost();

		/// <inheritdoc/>
		public DockingWindowState GetState(Dock? side) => DockingWindowState.Document;

		/// <inheritdoc/>
		public void NotifyDockHostInvalidated()
		{
			foreach (var container in GetContainers())
			{
				container.DockHost = dockHost;
				// Empty containers are hidden, so they take no layout space until a window is
				// added.
				container.IsVisible = container.Windows.Count > 0;
			}
			InvalidateMeasure();
		}

		/// <inheritdoc/>
		public void Remove(DockingWindow window, bool keepBreadcrumb)
		{
			if (window?.ParentContainer is TabbedMdiContainer container)
			{
				if (keepBreadcrumb)
					container.RemoveWindowKeepingBreadcrumb(window);
				else
					container.RemoveWindow(window);
			}
		}

		/// <inheritdoc/>
		public bool RestoreToDefaultLocation(DockingWindow window)
		{
			if (window == null)
				return false;
			// Fallback chain: the primary window's container, then the first non-empty container,
			// then any container.
			var container = PrimaryWindow?.ParentContainer as TabbedMdiContainer ?? GetContainers().FirstOrDefault(x => x.Windows.Count > 0) ?? GetContainers().FirstOrDefault();
			if (container == null)
			{
				// Assigning Child raises OnPropertyChanged, which pushes the dock host into the
				// new container.
				container = DockSite?.CreateTabbedMdiContainer(dockHost) ?? new TabbedMdiContainer();
				Child = container;
			}
			// With insertion before existing tabs the window goes to index 0; otherwise it is
			// appended, e.g. index 3 when three tabs exist.
			var index = DockSite?.AreNewTabsInsertedBeforeExistingTabs == true ? 0 : container.Windows.Count;
			container.Windows.Insert(index, window);
			return true;
		}

		/// <summary>Suspends or resumes layout change notifications while the child is replaced.</summary>
		internal void SuspendLayoutChanges(bool suspend) => suspendCount += suspend ? 1 : -1;

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			// The null check keeps a host that has no dock host yet from pushing null into its
			// descendants.
			if (change.Property == ChildProperty && dockHost != null)
				DockHost = dockHost;
		}
	}
}
