using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using QuaneniaSoftware.Internal;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Layout;
using global::Avalonia.Styling;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the base class of a container that shows <see cref="DockingWindow"/> objects as tabs.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_TabControl", typeof(AdvancedTabControl))]
	public abstract class DockingWindowContainerBase : TemplatedControl, IDockedContainer, IDockingWindowContainer, IBreadcrumbHost
	{
		private readonly List<ITreeNode> nodes = new List<ITreeNode>();
		private readonly ObservableCollection<DockingWindow> windows = new ObservableCollection<DockingWindow>();
		private DockHost dockHost;
		private DockSite dockSite;
		private Size? dockedSize;
		private bool isActive;
		private bool isTabStripVisible;
		private DockingWindow selectedWindow;
		private DockingWindowState state;
		private int suppressNodeUpdates;
		private AdvancedTabControl tabControl;
		private PointerPressedEventArgs tabPressArgs;
		private Point tabPressPoint;

		#region Properties

		/// <summary>Identifies the <see cref="CanTabsCloseOnMiddleClick"/> property.</summary>
		public static readonly StyledProperty<bool> CanTabsCloseOnMiddleClickProperty = AvaloniaProperty.Register<DockingWindowContainerBase, bool>(nameof(CanTabsCloseOnMiddleClick), true);

		/// <summary>Identifies the <see cref="HasTabIcons"/> property.</summary>
		public static readonly StyledProperty<bool> HasTabIconsProperty = AvaloniaProperty.Register<DockingWindowContainerBase, bool>(nameof(HasTabIcons));

		/// <summary>Identifies the <see cref="IsActive"/> property.</summary>
		public static readonly DirectProperty<DockingWindowContainerBase, bool> IsActiveProperty = AvaloniaProperty.RegisterDirect<DockingWindowContainerBase, bool>(nameof(IsActive), x => x.IsActive);

		/// <summary>Identifies the <see cref="IsTabStripVisible"/> property.</summary>
		public static readonly DirectProperty<DockingWindowContainerBase, bool> IsTabStripVisibleProperty = AvaloniaProperty.RegisterDirect<DockingWindowContainerBase, bool>(nameof(IsTabStripVisible), x => x.IsTabStripVisible);

		/// <summary>Identifies the <see cref="SelectedWindow"/> property.</summary>
		public static readonly DirectProperty<DockingWindowContainerBase, DockingWindow> SelectedWindowProperty = AvaloniaProperty.RegisterDirect<DockingWindowContainerBase, DockingWindow>(nameof(SelectedWindow), x => x.SelectedWindow, (x, v) => x.SelectedWindow = v);

		/// <summary>Identifies the <see cref="SingleTabLayoutBehavior"/> property.</summary>
		public static readonly StyledProperty<SingleTabLayoutBehavior> SingleTabLayoutBehaviorProperty = AvaloniaProperty.Register<DockingWindowContainerBase, SingleTabLayoutBehavior>(nameof(SingleTabLayoutBehavior), SingleTabLayoutBehavior.Hide);

		/// <summary>Identifies the <see cref="TabItemContainerTheme"/> property.</summary>
		public static readonly StyledProperty<ControlTheme> TabItemContainerThemeProperty = AvaloniaProperty.Register<DockingWindowContainerBase, ControlTheme>(nameof(TabItemContainerTheme));

		/// <summary>Identifies the <see cref="TabOverflowBehavior"/> property.</summary>
		public static readonly StyledProperty<TabOverflowBehavior> TabOverflowBehaviorProperty = AvaloniaProperty.Register<DockingWindowContainerBase, TabOverflowBehavior>(nameof(TabOverflowBehavior), TabOverflowBehavior.Menu);

		/// <summary>Identifies the <see cref="TabStripPlacement"/> property.</summary>
		public static readonly StyledProperty<Dock> TabStripPlacementProperty = AvaloniaProperty.Register<DockingWindowContainerBase, Dock>(nameof(TabStripPlacement), Dock.Top);

		static DockingWindowContainerBase()
		{
			SingleTabLayoutBehaviorProperty.Changed.AddClassHandler<DockingWindowContainerBase>((x, _) => x.UpdateIsTabStripVisible());
		}

		/// <summary>Initializes a new instance of the <see cref="DockingWindowContainerBase"/> class.</summary>
		protected DockingWindowContainerBase()
		{
			windows.CollectionChanged += OnWindowsCollectionChanged;
			AddHandler(PointerPressedEvent, OnTabPointerPressed, RoutingStrategies.Bubble, true);
			AddHandler(PointerMovedEvent, OnTabPointerMoved, RoutingStrategies.Bubble, true);
			AddHandler(PointerReleasedEvent, (_, _) => tabPressArgs = null, RoutingStrategies.Bubble, true);
			AddHandler(AdvancedTabItem.CloseRequestedEvent, OnTabCloseRequested);
			IsVisible = false;
		}

		/// <summary>Gets or sets whether a middle click closes a tab.</summary>
		public bool CanTabsCloseOnMiddleClick { get => GetValue(CanTabsCloseOnMiddleClickProperty); set => SetValue(CanTabsCloseOnMiddleClickProperty, value); }

		/// <summary>Gets or sets the <see cref="DockHost"/> to which the container belongs.</summary>
		public DockHost DockHost
		{
			get => dockHost;
			set
			{
				dockHost = value;
				var newDockSite = value?.DockSite;
				if (dockSite != newDockSite)
				{
					var oldDockSite = dockSite;
					dockSite = newDockSite;
					OnDockSiteChanged(oldDockSite, newDockSite);
					UpdateTitleBarButtonVisibility();
				}
			}
		}

		/// <summary>Gets the engine of the dock site.</summary>
		internal DockManager DockingManager => dockSite?.DockingManager;

		/// <summary>Gets the <see cref="DockSite"/> to which the container belongs.</summary>
		public DockSite DockSite => dockSite;

		/// <summary>Gets or sets whether tabs show icons.</summary>
		public bool HasTabIcons { get => GetValue(HasTabIconsProperty); set => SetValue(HasTabIconsProperty, value); }

		/// <summary>Gets whether the container holds the active window.</summary>
		public bool IsActive
		{
			get => isActive;
			internal set
			{
				if (SetAndRaise(IsActiveProperty, ref isActive, value))
					UpdatePseudoClasses();
			}
		}

		/// <summary>Gets whether the tab strip is visible.</summary>
		public bool IsTabStripVisible
		{
			get => isTabStripVisible;
			protected set
			{
				if (SetAndRaise(IsTabStripVisibleProperty, ref isTabStripVisible, value))
					UpdatePseudoClasses();
			}
		}

		/// <summary>Gets the orientation in which the tabs run.</summary>
		public Orientation Orientation => TabStripPlacement is Dock.Left or Dock.Right ? Orientation.Vertical : Orientation.Horizontal;

		/// <summary>Gets or sets the selected window.</summary>
		public DockingWindow SelectedWindow
		{
			get => selectedWindow;
			set
			{
				if (value != null && !windows.Contains(value))
					return;
				var oldWindow = selectedWindow;
				if (SetAndRaise(SelectedWindowProperty, ref selectedWindow, value))
				{
					oldWindow?.SetCurrentValue(DockingWindow.IsSelectedProperty, false);
					value?.SetCurrentValue(DockingWindow.IsSelectedProperty, true);
					UpdateTitleBarButtonVisibility();
					UpdateCommands();
				}
			}
		}

		/// <summary>Gets or sets what a container with one tab shows.</summary>
		public SingleTabLayoutBehavior SingleTabLayoutBehavior { get => GetValue(SingleTabLayoutBehaviorProperty); set => SetValue(SingleTabLayoutBehaviorProperty, value); }

		/// <summary>Gets or sets the state of the windows in the container.</summary>
		public DockingWindowState State
		{
			get => state;
			set
			{
				if (state == value)
					return;
				state = value;
				UpdateDockingWindowStates();
				UpdateIsTabStripVisible();
				UpdatePseudoClasses();
				UpdateCommands();
			}
		}

		/// <summary>Gets the tab control of the template.</summary>
		public AdvancedTabControl TabControl => tabControl;

		/// <summary>Gets or sets the theme of the tab items.</summary>
		public ControlTheme TabItemContainerTheme { get => GetValue(TabItemContainerThemeProperty); set => SetValue(TabItemContainerThemeProperty, value); }

		/// <summary>Gets or sets how tabs that do not fit are shown.</summary>
		public TabOverflowBehavior TabOverflowBehavior { get => GetValue(TabOverflowBehaviorProperty); set => SetValue(TabOverflowBehaviorProperty, value); }

		/// <summary>Gets or sets the side of the tab strip.</summary>
		public Dock TabStripPlacement { get => GetValue(TabStripPlacementProperty); set => SetValue(TabStripPlacementProperty, value); }

		/// <summary>Gets the windows in the container.</summary>
		internal ObservableCollection<DockingWindow> WindowsCore => windows;

		/// <summary>Gets or sets the size of the container when docked.</summary>
		public Size DockedSize
		{
			get => dockedSize ?? windows.FirstOrDefault()?.ContainerDockedSize ?? new Size(200, 200);
			set
			{
				dockedSize = value;
				foreach (var window in windows)
					window.ContainerDockedSize = value;
				(Parent as Layoutable)?.InvalidateMeasure();
			}
		}

		/// <summary>Gets the smallest size of the container.</summary>
		public Size MinSize => windows.Count == 0 ? default : new Size(windows.Max(x => x.ContainerMinSizeResolved.Width), windows.Max(x => x.ContainerMinSizeResolved.Height));

		/// <summary>Gets the largest size of the container.</summary>
		public Size MaxSize => windows.Count == 0 ? new Size(double.PositiveInfinity, double.PositiveInfinity) : new Size(windows.Min(x => x.ContainerMaxSizeResolved.Width), windows.Min(x => x.ContainerMaxSizeResolved.Height));

		bool IDockedContainer.ContainsDockingWindows => windows.Count > 0;

		bool IDockedContainer.ContainsWorkspace => false;

		DockHost IDockedContainer.DockHost { get => DockHost; set => DockHost = value; }

		bool IDockingWindowContainer.IsActive { set => IsActive = value; }

		IEnumerable<DockingWindow> IDockingWindowContainer.Windows => windows;

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => nodes.ToArray();

		#endregion

		#region Methods

		/// <summary>Gets the tab items of the tab control.</summary>
		public IEnumerable<Control> GetAllTabItems() => tabControl?.GetRealizedContainers() ?? Enumerable.Empty<Control>();

		/// <summary>Gets the size of the panel of the tab strip.</summary>
		public Size GetTabPanelSize() => tabControl?.ItemsPanelRoot?.Bounds.Size ?? default;

		/// <summary>Gets whether the point, relative to the container, lies over the tab strip.</summary>
		public bool IsPointOverTabStrip(Point point)
		{
			var panel = tabControl?.ItemsPanelRoot;
			if (panel == null || !isTabStripVisible)
				return false;
			var origin = panel.TranslatePoint(default, this);
			return origin != null && new Rect(origin.Value, panel.Bounds.Size).Contains(point);
		}

		/// <summary>Called when the title bar is double-clicked: floats the windows.</summary>
		protected internal void OnTitleBarClick()
		{
			var manager = DockingManager;
			if (manager != null && SelectedWindow is { CanFloatResolved: true } window)
				manager.MakeFloating(dockSite.ClosePerContainer ? windows.Where(x => x.CanFloatResolved).ToArray() : new[] { window }, null, null);
		}

		/// <summary>Called when the dock site of the container changes.</summary>
		protected virtual void OnDockSiteChanged(DockSite oldDockSite, DockSite newDockSite)
		{
			if (newDockSite != null)
			{
				foreach (var window in windows)
					window.DockSite = newDockSite;
			}
		}

		/// <summary>Called when the menu of the tab control opens.</summary>
		protected virtual void OnTabControlMenuOpening(AdvancedTabControlMenuEventArgs e)
		{
		}

		/// <summary>Called after the window collection changed.</summary>
		protected virtual void OnWindowsChanged(NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>Updates the commands of the container.</summary>
		protected virtual void UpdateCommands()
		{
		}

		/// <summary>Copies the state of the container to its windows.</summary>
		protected virtual void UpdateDockingWindowStates()
		{
			foreach (var window in windows)
				window.StateCore = state;
		}

		/// <summary>Updates <see cref="IsTabStripVisible"/>.</summary>
		protected virtual void UpdateIsTabStripVisible()
		{
			IsTabStripVisible = SingleTabLayoutBehavior == SingleTabLayoutBehavior.Show || windows.Count > 1;
		}

		/// <summary>Updates the pseudo-classes.</summary>
		internal virtual void UpdatePseudoClasses()
		{
			PseudoClasses.Set(":active", isActive);
			PseudoClasses.Set(":tabstrip", isTabStripVisible);
			PseudoClasses.Set(":autohide", state == DockingWindowState.AutoHide);
			PseudoClasses.Set(":document", state == DockingWindowState.Document);
		}

		/// <summary>Updates the buttons of the title bar.</summary>
		protected virtual void UpdateTitleBarButtonVisibility()
		{
		}

		/// <summary>Throws when the window type does not fit the container.</summary>
		protected virtual void ValidateChildType(DockingWindow window)
		{
		}

		/// <summary>Removes the window and leaves a breadcrumb where it was, so that it can come back there.</summary>
		internal void RemoveWindowKeepingBreadcrumb(DockingWindow window)
		{
			var index = nodes.IndexOf(window);
			if (index < 0)
				return;
			nodes[index] = new DockingWindowLayout(window);
			suppressNodeUpdates++;
			try { windows.Remove(window); }
			finally { suppressNodeUpdates--; }
		}

		/// <summary>Adds a breadcrumb.</summary>
		internal void AddBreadcrumbNode(DockingWindowLayout breadcrumb) => nodes.Add(breadcrumb);

		/// <summary>Removes a breadcrumb.</summary>
		internal void RemoveBreadcrumbNode(DockingWindowLayout breadcrumb) => nodes.Remove(breadcrumb);

		/// <summary>Puts the window back in the slot of its breadcrumb.</summary>
		/// <returns><c>true</c> if the breadcrumb was in this container.</returns>
		internal bool RestoreWindowToBreadcrumb(DockingWindowLayout breadcrumb, DockingWindow window)
		{
			var index = nodes.IndexOf(breadcrumb);
			if (index < 0 || window == null)
				return false;
			var windowIndex = nodes.Take(index).Count(x => x is DockingWindow);
			nodes[index] = window;
			window.ContainerDockedSize = breadcrumb.ContainerDockedSize;
			suppressNodeUpdates++;
			try { windows.Insert(windowIndex, window); }
			finally { suppressNodeUpdates--; }
			return true;
		}

		/// <summary>Gets whether the container must be kept: it holds windows or breadcrumbs.</summary>
		internal bool MustBeKept() => nodes.Count > 0;

		/// <summary>Normalizes the container: drops breadcrumbs of windows that are open in it, and duplicates.</summary>
		internal void Normalize()
		{
			var ids = new HashSet<Guid>(windows.Select(x => x.UniqueId));
			for (var i = nodes.Count - 1; i >= 0; i--)
			{
				if (nodes[i] is DockingWindowLayout breadcrumb && !ids.Add(breadcrumb.UniqueId))
					nodes.RemoveAt(i);
			}
			if (selectedWindow == null && windows.Count > 0)
				SelectedWindow = windows[0];
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			if (tabControl != null)
			{
				tabControl.ContainerPrepared -= OnTabContainerPrepared;
				tabControl.MenuOpening -= OnTabControlMenuOpeningCore;
			}
			tabControl = e.NameScope.Find<AdvancedTabControl>("PART_TabControl");
			if (tabControl != null)
			{
				tabControl.ContainerPrepared += OnTabContainerPrepared;
				tabControl.MenuOpening += OnTabControlMenuOpeningCore;
			}
			UpdatePseudoClasses();
		}

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == IsKeyboardFocusWithinProperty)
				FocusHelper.UpdateLastActiveDockingSite(this);
		}

		private void OnTabContainerPrepared(object sender, ContainerPreparedEventArgs e)
		{
			if (e.Container is AdvancedTabItem tabItem && tabItem.Content is DockingWindow window)
			{
				tabItem.Bind(HeaderedContentControl.HeaderProperty, window.GetObservable(DockingWindow.TitleProperty));
				tabItem.Bind(AdvancedTabItem.CanCloseProperty, window.GetObservable(DockingWindow.CanCloseResolvedProperty));
			}
		}

		private void OnTabControlMenuOpeningCore(object sender, AdvancedTabControlMenuEventArgs e) => OnTabControlMenuOpening(e);

		private void OnTabCloseRequested(object sender, RoutedEventArgs e)
		{
			if ((e.Source as Visual)?.FindAncestorOfType<AdvancedTabItem>(true)?.Content is DockingWindow window && windows.Contains(window))
			{
				e.Handled = true;
				DockingManager?.Close(window, CloseReason.Undefined, false, true);
			}
		}

		private void OnTabPointerPressed(object sender, PointerPressedEventArgs e)
		{
			var source = e.Source as Visual;
			if (source?.FindAncestorOfType<Button>(true) != null || source?.FindAncestorOfType<AdvancedTabItem>(true) is not { Content: DockingWindow window } || !windows.Contains(window))
				return;
			var properties = e.GetCurrentPoint(this).Properties;
			if (properties.IsLeftButtonPressed)
			{
				window.Activate(true);
				if (e.ClickCount == 1 && window.CanDragTabResolved && TopLevel.GetTopLevel(this) is { } topLevel)
				{
					tabPressArgs = e;
					tabPressPoint = e.GetPosition(topLevel);
				}
			}
			else if (properties.IsMiddleButtonPressed && CanTabsCloseOnMiddleClick && window.CanCloseResolved)
			{
				e.Handled = true;
				DockingManager?.Close(window, CloseReason.Undefined, false, true);
			}
		}

		/// <summary>Floats the window of the pressed tab once the pointer has left the tab strip, and drags its floating window.</summary>
		private void OnTabPointerMoved(object sender, PointerEventArgs e)
		{
			if (tabPressArgs is not { } pressArgs || TopLevel.GetTopLevel(this) is not { } topLevel || IsPointOverTabStrip(e.GetPosition(this)))
				return;
			var offset = e.GetPosition(topLevel) - tabPressPoint;
			if (Math.Abs(offset.X) <= 10 && Math.Abs(offset.Y) <= 10)
				return;
			tabPressArgs = null;
			if ((pressArgs.Source as Visual)?.FindAncestorOfType<AdvancedTabItem>(true) is { Content: DockingWindow window } tabItem && windows.Contains(window))
			{
				// The floating window takes the pointer where the tab had it; the only window of a floating window drags that window
				var start = e.GetPosition(this) - pressArgs.GetPosition(tabItem);
				e.Pointer.Capture(topLevel);
				if (DockHost is { IsFloatingWindowShown: true, HasSingleWindow: true } dockHost)
					dockHost.BeginFloatingWindowDrag(Vector.Zero, pressArgs, topLevel.PointToScreen(e.GetPosition(topLevel)));
				else
					DockingManager?.BeginWindowDrag(window, start, pressArgs, topLevel.PointToScreen(e.GetPosition(topLevel)));
			}
		}

		private void OnWindowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (DockingWindow window in e.OldItems)
				{
					if (suppressNodeUpdates == 0)
						nodes.Remove(window);
					window.SetContainer(null);
					window.SetCurrentValue(DockingWindow.IsSelectedProperty, false);
				}
			}
			if (e.NewItems != null)
			{
				foreach (DockingWindow window in e.NewItems)
				{
					ValidateChildType(window);
					if (suppressNodeUpdates == 0)
					{
						var next = windows.SkipWhile(x => x != window).Skip(1).FirstOrDefault();
						var nodeIndex = next != null ? nodes.IndexOf(next) : -1;
						if (nodeIndex < 0)
							nodes.Add(window);
						else
							nodes.Insert(nodeIndex, window);
					}
					if (windows.Count == 1 && dockedSize == null)
						dockedSize = window.ContainerDockedSize;
					window.SetContainer(this);
					if (dockSite != null)
						window.DockSite = dockSite;
				}
			}

			UpdateDockingWindowStates();
			if (selectedWindow == null || !windows.Contains(selectedWindow))
			{
				selectedWindow = null;
				SelectedWindow = windows.FirstOrDefault();
			}
			IsVisible = windows.Count > 0;
			UpdateIsTabStripVisible();
			UpdateTitleBarButtonVisibility();
			UpdateCommands();
			UpdatePseudoClasses();
			OnWindowsChanged(e);
			(Parent as Layoutable)?.InvalidateMeasure();
		}

		/// <summary>Removes the window from the container.</summary>
		/// <returns><c>true</c> if the window was in the container.</returns>
		public bool RemoveWindow(DockingWindow window) => windows.Remove(window);

		void IBreadcrumbHost.RemoveBreadcrumb(DockingWindowLayout breadcrumb) => RemoveBreadcrumbNode(breadcrumb);

		int IDockedContainer.GetVisibleToolWindowContainerCount() => this is ToolWindowContainer && windows.Count > 0 ? 1 : 0;

		#endregion
	}
}
