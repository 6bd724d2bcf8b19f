using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents an MDI host that shows documents as inner windows that move and resize.
	/// </summary>
	public class StandardMdiHost : TemplatedControl, IMdiHost, IMdiWrapperContainer
	{
		private readonly ObservableCollection<DockingWindow> windows = new ObservableCollection<DockingWindow>();
		private DockHost dockHost;
		private DockingWindow selectedWindow;
		private int zIndex;

		/// <summary>Identifies the <see cref="AreMaximizedWindowFramesVisible"/> property.</summary>
		public static readonly StyledProperty<bool> AreMaximizedWindowFramesVisibleProperty = AvaloniaProperty.Register<StandardMdiHost, bool>(nameof(AreMaximizedWindowFramesVisible));

		/// <summary>Gets or sets whether maximized windows keep their frames.</summary>
		public bool AreMaximizedWindowFramesVisible { get => GetValue(AreMaximizedWindowFramesVisibleProperty); set => SetValue(AreMaximizedWindowFramesVisibleProperty, value); }

		/// <summary>Gets or sets the <see cref="DockHost"/> to which the host belongs.</summary>
		public DockHost DockHost { get => dockHost; set => dockHost = value; }

		/// <summary>Gets the <see cref="DockSite"/> to which the host belongs.</summary>
		public DockSite DockSite => dockHost?.DockSite;

		/// <summary>Gets the most recently active window.</summary>
		public DockingWindow PrimaryWindow => windows.OrderByDescending(x => x.LastActiveDateTime).FirstOrDefault();

		/// <summary>Gets the windows.</summary>
		public IList<DockingWindow> Windows => windows;

		bool IDockingWindowContainer.IsActive { set { } }

		bool IMdiWrapperContainer.IsWrapper => true;

		IMdiHost IMdiWrapperContainer.MdiHost => this;

		DockingWindow IDockingWindowContainer.SelectedWindow { get => selectedWindow; set => BringToFront(value); }

		IEnumerable<DockingWindow> IDockingWindowContainer.Windows => windows;

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => windows.ToArray();

		/// <inheritdoc/>
		public void AddRange(IEnumerable<DockingWindow> newWindows)
		{
			foreach (var window in newWindows)
				RestoreToDefaultLocation(window);
		}

		/// <inheritdoc/>
		public void BringToFront(DockingWindow window)
		{
			if (window == null || !windows.Contains(window))
				return;
			selectedWindow = window;
			window.ZIndex = GetNextZIndex(window);
		}

		/// <inheritdoc/>
		IMdiHost IMdiHost.CloneForFloatingDockHost() => new TabbedMdiHost();

		/// <summary>Gets the z-index that puts the window in front of the others.</summary>
		public int GetNextZIndex(DockingWindow window) => ++zIndex;

		/// <inheritdoc/>
		public DockingWindowState GetState(Dock? side) => DockingWindowState.Document;

		/// <inheritdoc/>
		public void NotifyDockHostInvalidated() => InvalidateMeasure();

		/// <inheritdoc/>
		public void Remove(DockingWindow window, bool keepBreadcrumb) => RemoveWindow(window);

		/// <inheritdoc/>
		public bool RemoveWindow(DockingWindow window)
		{
			if (!windows.Remove(window))
				return false;
			window.SetContainer(null);
			if (selectedWindow == window)
				selectedWindow = PrimaryWindow;
			return true;
		}

		/// <inheritdoc/>
		public bool RestoreToDefaultLocation(DockingWindow window)
		{
			if (window == null)
				return false;
			windows.Add(window);
			window.SetContainer(this);
			window.StateCore = DockingWindowState.Document;
			BringToFront(window);
			return true;
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new StandardMdiHostAutomationPeer(this);
	}
}
