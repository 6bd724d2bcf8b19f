/*
 * Hosts document windows as freely placed inner windows. RestoreToDefaultLocation, which AddRange
 * calls for each window, gives a window without bounds a cascading default rectangle, adds it to
 * the collection, links it back to the host and brings it to the front. Bringing a window to the
 * front records it as selected, un-minimizes it and gives its realized container the next value of
 * a z-index counter that only grows. UpdateWindowLayouts places each realized window control by
 * its state, and runs when the items control prepares a container and whenever the host's size
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents an MDI host that shows documents as inner windows that move and resize.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_ItemsControl", typeof(StandardMdiItemsControl))]
	public class StandardMdiHost : TemplatedControl, IMdiHost, IMdiWrapperContainer
	{
		/// <summary>
		/// The order in which windows are added drives the cascade offset in
		/// RestoreToDefaultLocation.
		/// </summary>
		private readonly ObservableCollection<DockingWindow> windows = new ObservableCollection<DockingWindow>();
		private DockHost dockHost;
		private StandardMdiItemsControl itemsControl;
		private DockingWindow selectedWindow;
		/// <summary>
		/// Only incremented, never reset, so the window brought forward most recently always has
		/// the highest z-index.
		/// </summary>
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

		/// <summary>
		/// The host ignores the value it is given.
		/// </summary>
		bool IDockingWindowContainer.IsActive { set { } }

		bool IMdiWrapperContainer.IsWrapper => true;

		IMdiHost IMdiWrapperContainer.MdiHost => this;

		/// <summary>
		/// Setting goes through BringToFront, so a window the host does not hold leaves the
		/// selection unchanged.
		/// </summary>
		DockingWindow IDockingWindowContainer.SelectedWindow { get => selectedWindow; set => BringToFront(value); }

		IEnumerable<DockingWindow> IDockingWindowContainer.Windows => windows;

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => windows.ToArray();

		/// <inheritdoc/>
		public void AddRange(IEnumerable<DockingWindow> newWindows)
		{
			// Each window goes through RestoreToDefaultLocation, so a null window is skipped and
			// the results are not collected.
			foreach (var window in newWindows)
				RestoreToDefaultLocation(window);
		}

		/// <inheritdoc/>
		public void BringToFront(DockingWindow window)
		{
			if (window == null || !windows.Contains(window))
				return;
			selectedWindow = window;
			if (window.StandardMdiWindowState == WindowState.Minimized)
				window.StandardMdiWindowState = WindowState.Normal;
			// If no container has been realized for the window yet, the selection is still
			// recorded but no z-index is set.
			if (itemsControl?.ContainerFromItem(window) is { } container)
				container.ZIndex = GetNextZIndex(window);
		}

		/// <inheritdoc/>
		IMdiHost IMdiHost.CloneForFloatingDockHost() => new StandardMdiHost();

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
			// A window the host does not hold returns false, and its container is left as it was.
			if (!windows.Remove(window))
				return false;
			window.SetContainer(null);
			// PrimaryWindow is evaluated after the removal, so the removed window can't be chosen
			// again; it is null once the host is empty.
			if (selectedWindow == window)
				selectedWindow = PrimaryWindow;
			return true;
		}

		/// <inheritdoc/>
		public bool RestoreToDefaultLocation(DockingWindow window)
		{
			if (window == null)
				return false;
			// A default Rect is all zeros, so a window that already has bounds keeps them.
			if (window.StandardMdiBounds == default)
			{
				// Cascade step: with 10 windows already held, 24 * (10 % 8) = 48, so the new
				// window starts at (48, 48); after eight windows the cascade starts again at 0.
				var offset = 24 * (windows.Count % 8);
				// The size is 60% of the parent's size, but at least 250 by 180: a 1000x500 parent
				// gives 600x300, and a 300x200 parent gives 250x180.
				var size = (Parent as Control ?? this).Bounds.Size;
				window.StandardMdiBounds = new Rect(offset, offset, Math.Max(250, size.Width * 0.6), Math.Max(180, size.Height * 0.6));
			}
			// The window is added first because BringToFront returns early for windows that are
			// not in the collection.
			windows.Add(window);
			window.SetContainer(this);
			window.StateCore = DockingWindowState.Document;
			BringToFront(window);
			return true;
		}

		/// <summary>Places each inner window by its state: a maximized one fills the host, minimized ones line up along its bottom,
		/// the others take their restored bounds.</summary>
		internal void UpdateWindowLayouts()
		{
			if (itemsControl == null)
				return;
			var size = Bounds.Size;
			var minimizedLeft = 0.0;
			// Only realized containers are placed here; a container realized later is placed when
			// its ContainerPrepared event triggers another layout.
			foreach (var container in itemsControl.GetRealizedContainers().OfType<StandardMdiWindowControl>())
			{
				switch (container.WindowState)
				{
					case WindowState.Maximized:
						container.Left = container.Top = 0;
						container.Width = size.Width;
						container.Height = size.Height;
						break;
					case WindowState.Minimized:
						container.Width = 160;
						// A NaN height lets the window size to its content, and the Measure call
						// makes DesiredSize hold that height for the bottom alignment.
						container.Height = double.NaN;
						container.Measure(Size.Infinity);
						container.Left = minimizedLeft;
						container.Top = Math.Max(0, size.Height - container.DesiredSize.Height);
						// Minimized windows line up left to right at 0, 160, 320 and so on, with
						// no wrapping when they pass the host's width.
						minimizedLeft += container.Width;
						break;
					default:
						// A normal window whose restored bounds are empty keeps its current
						// position and size.
						if (container.RestoredBounds is { Width: > 0, Height: > 0 } bounds)
						{
							container.Left = bounds.X;
							container.Top = bounds.Y;
							container.Width = bounds.Width;
							container.Height = bounds.Height;
						}
						break;
				}
			}
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			itemsControl = e.NameScope.Find<StandardMdiItemsControl>("PART_ItemsControl");
			// Each newly prepared container triggers a full layout, so a window shows in the right
			// place for its state.
			if (itemsControl != null)
				itemsControl.ContainerPrepared += (_, _) => UpdateWindowLayouts();
		}

		/// <inheritdoc/>
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			// Maximized windows must fill the new size, and the minimized row must stay on the new
			// bottom edge.
			UpdateWindowLayouts();
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new StandardMdiHostAutomationPeer(this);
	}
}
