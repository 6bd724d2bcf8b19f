using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Properties.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Serialization;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Layout;
using global::Avalonia.Metadata;
using global::Avalonia.Styling;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the root of a docking layout: it hosts tool windows around a workspace of documents, and their floating windows.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_DockHost", typeof(DockHost))]
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_Switcher", typeof(StandardSwitcher))]
	public class DockSite : TemplatedControl, ITreeNode
	{
		private readonly ObservableCollection<DocumentWindow> documentWindows = new ObservableCollection<DocumentWindow>();
		private readonly List<DockHost> floatingDockHosts = new List<DockHost>();
		private readonly Dictionary<Guid, XmlDockingWindow> lazyLoadWindows = new Dictionary<Guid, XmlDockingWindow>();
		private readonly ObservableCollection<ToolWindow> toolWindows = new ObservableCollection<ToolWindow>();
		private DockingWindow activeWindow;
		private DockManager dockingManager;
		private DockHost primaryDockHost;
		private StandardSwitcher switcher;
		private UndockingMouseHandlers undockingMouseHandlers;

		#region Properties

		/// <summary>Identifies the <see cref="ActiveWindow"/> property.</summary>
		public static readonly DirectProperty<DockSite, DockingWindow> ActiveWindowProperty = AvaloniaProperty.RegisterDirect<DockSite, DockingWindow>(nameof(ActiveWindow), x => x.ActiveWindow, (x, v) => x.ActiveWindow = v);

		/// <summary>Identifies the <see cref="CanToolWindowsCloseOnMiddleClick"/> property.</summary>
		public static readonly StyledProperty<bool> CanToolWindowsCloseOnMiddleClickProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(CanToolWindowsCloseOnMiddleClick), true);

		/// <summary>Identifies the <see cref="Child"/> property.</summary>
		public static readonly StyledProperty<Control> ChildProperty = AvaloniaProperty.Register<DockSite, Control>(nameof(Child));

		/// <summary>Identifies the <see cref="ToolWindowsHaveCloseButtons"/> property.</summary>
		public static readonly StyledProperty<bool> ToolWindowsHaveCloseButtonsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveCloseButtons), true);

		/// <summary>Identifies the <see cref="ToolWindowsHaveTabIcons"/> property.</summary>
		public static readonly StyledProperty<bool> ToolWindowsHaveTabIconsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveTabIcons));

		/// <summary>Identifies the <see cref="ToolWindowsHaveTitleBarIcons"/> property.</summary>
		public static readonly StyledProperty<bool> ToolWindowsHaveTitleBarIconsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveTitleBarIcons));

		/// <summary>Identifies the <see cref="ToolWindowsHaveToggleAutoHideButtons"/> property.</summary>
		public static readonly StyledProperty<bool> ToolWindowsHaveToggleAutoHideButtonsProperty = AvaloniaProperty.Register<DockSite, bool>(nameof(ToolWindowsHaveToggleAutoHideButtons), true);

		/// <summary>Identifies the <see cref="ToolWindowsSingleTabLayoutBehavior"/> property.</summary>
		public static readonly StyledProperty<SingleTabLayoutBehavior> ToolWindowsSingleTabLayoutBehaviorProperty = AvaloniaProperty.Register<DockSite, SingleTabLayoutBehavior>(nameof(ToolWindowsSingleTabLayoutBehavior), SingleTabLayoutBehavior.Hide);

		/// <summary>Identifies the <see cref="ToolWindowsTabOverflowBehavior"/> property.</summary>
		public static readonly StyledProperty<TabOverflowBehavior> ToolWindowsTabOverflowBehaviorProperty = AvaloniaProperty.Register<DockSite, TabOverflowBehavior>(nameof(ToolWindowsTabOverflowBehavior), TabOverflowBehavior.Menu);

		/// <summary>Identifies the <see cref="ToolWindowsTabStripPlacement"/> property.</summary>
		public static readonly StyledProperty<Dock> ToolWindowsTabStripPlacementProperty = AvaloniaProperty.Register<DockSite, Dock>(nameof(ToolWindowsTabStripPlacement), Dock.Bottom);

		/// <summary>Identifies the <see cref="ToolWindowsTitleBarContextContentAlignment"/> property.</summary>
		public static readonly StyledProperty<ContextContentAlignment> ToolWindowsTitleBarContextContentAlignmentProperty = AvaloniaProperty.Register<DockSite, ContextContentAlignment>(nameof(ToolWindowsTitleBarContextContentAlignment), ContextContentAlignment.Far);

		/// <summary>Identifies the <see cref="ToolWindowTabItemContainerTheme"/> property.</summary>
		public static readonly StyledProperty<ControlTheme> ToolWindowTabItemContainerThemeProperty = AvaloniaProperty.Register<DockSite, ControlTheme>(nameof(ToolWindowTabItemContainerTheme));

		/// <summary>Identifies the <see cref="MenuOpening"/> routed event.</summary>
		public static readonly RoutedEvent<DockingMenuEventArgs> MenuOpeningEvent = RoutedEvent.Register<DockSite, DockingMenuEventArgs>(nameof(MenuOpening), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowActivated"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowEventArgs> WindowActivatedEvent = RoutedEvent.Register<DockSite, DockingWindowEventArgs>(nameof(WindowActivated), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowDefaultLocationRequested"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowDefaultLocationEventArgs> WindowDefaultLocationRequestedEvent = RoutedEvent.Register<DockSite, DockingWindowDefaultLocationEventArgs>(nameof(WindowDefaultLocationRequested), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsAutoHiding"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsAutoHidingEventArgs> WindowsAutoHidingEvent = RoutedEvent.Register<DockSite, DockingWindowsAutoHidingEventArgs>(nameof(WindowsAutoHiding), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsClosed"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsEventArgs> WindowsClosedEvent = RoutedEvent.Register<DockSite, DockingWindowsEventArgs>(nameof(WindowsClosed), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsClosing"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsEventArgs> WindowsClosingEvent = RoutedEvent.Register<DockSite, DockingWindowsEventArgs>(nameof(WindowsClosing), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsDockHostChanged"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsEventArgs> WindowsDockHostChangedEvent = RoutedEvent.Register<DockSite, DockingWindowsEventArgs>(nameof(WindowsDockHostChanged), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsOpened"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsEventArgs> WindowsOpenedEvent = RoutedEvent.Register<DockSite, DockingWindowsEventArgs>(nameof(WindowsOpened), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsOpening"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsEventArgs> WindowsOpeningEvent = RoutedEvent.Register<DockSite, DockingWindowsEventArgs>(nameof(WindowsOpening), RoutingStrategies.Bubble);

		/// <summary>Identifies the <see cref="WindowsStateChanged"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowsEventArgs> WindowsStateChangedEvent = RoutedEvent.Register<DockSite, DockingWindowsEventArgs>(nameof(WindowsStateChanged), RoutingStrategies.Bubble);

		/// <summary>Gets or sets the active window.</summary>
		public DockingWindow ActiveWindow
		{
			get => activeWindow;
			set
			{
				var oldWindow = activeWindow;
				if (oldWindow == value)
					return;
				SetAndRaise(ActiveWindowProperty, ref activeWindow, value);
				if (oldWindow != null)
				{
					oldWindow.SetIsActive(false);
					if (oldWindow.ParentContainer is { } oldContainer)
						oldContainer.IsActive = false;
				}
				if (value != null)
				{
					value.SetIsActive(true);
					if (value.ParentContainer is { } newContainer)
						newContainer.IsActive = true;
					if (value.IsCurrentlyOpen && value.StateCore == DockingWindowState.Document)
						PrimaryDocument = value;
					RaiseEvent(new DockingWindowEventArgs { RoutedEvent = WindowActivatedEvent, Window = value });
				}
			}
		}

		/// <summary>Gets or sets whether new tabs go before the existing ones.</summary>
		public bool AreNewTabsInsertedBeforeExistingTabs { get; set; }

		/// <summary>Gets or sets whether closed documents leave the site.</summary>
		public bool AreDocumentWindowsDestroyedOnClose { get; set; } = true;

		/// <summary>Gets or sets whether auto-hide applies to every window of a container.</summary>
		public bool AutoHidePerContainer { get; set; } = true;

		/// <summary>Gets or sets the delay in milliseconds before the auto-hide popup closes.</summary>
		public double AutoHidePopupCloseDelay { get; set; } = 500;

		/// <summary>Gets or sets the delay in milliseconds before the auto-hide popup opens.</summary>
		public double AutoHidePopupOpenDelay { get; set; } = 200;

		/// <summary>Gets or sets whether hovering over an auto-hide tab opens the popup.</summary>
		public bool AutoHidePopupOpensOnMouseHover { get; set; } = true;

		/// <summary>Gets the tool window shown in an auto-hide popup.</summary>
		public ToolWindow AutoHidePopupToolWindow => GetDockHosts().Select(x => x.AutoHidePopupToolWindow).FirstOrDefault(x => x != null);

		/// <summary>Gets or sets whether closing a tool window closes its whole container.</summary>
		public bool ClosePerContainer { get; set; }

		/// <summary>Gets or sets the content of the primary dock host.</summary>
		[Content]
		public Control Child { get => GetValue(ChildProperty); set => SetValue(ChildProperty, value); }

		/// <summary>Gets or sets whether a middle click closes a tool window tab.</summary>
		public bool CanToolWindowsCloseOnMiddleClick { get => GetValue(CanToolWindowsCloseOnMiddleClickProperty); set => SetValue(CanToolWindowsCloseOnMiddleClickProperty, value); }

		/// <summary>Gets the docking engine.</summary>
		internal DockManager DockingManager => dockingManager ??= new DockManager(this);

		/// <summary>Gets the document windows of the site.</summary>
		public ReadOnlyObservableCollection<DocumentWindow> DocumentWindows => new ReadOnlyObservableCollection<DocumentWindow>(documentWindows);

		/// <summary>Gets the floating dock hosts.</summary>
		public IEnumerable<DockHost> FloatingDockHosts => floatingDockHosts.ToArray();

		/// <summary>Gets or sets what a double click on the title bar of a floating tool window container does.</summary>
		public FloatingWindowTitleBarDoubleClickMode FloatingToolWindowContainerTitleBarDoubleClickMode { get; set; } = FloatingWindowTitleBarDoubleClickMode.Dock;

		/// <summary>Gets or sets whether floating tool window containers have maximize buttons.</summary>
		public bool FloatingToolWindowContainersHaveMaximizeButtons { get; set; }

		/// <summary>Gets or sets whether floating tool window containers have minimize buttons.</summary>
		public bool FloatingToolWindowContainersHaveMinimizeButtons { get; set; }

		/// <summary>Gets or sets whether floating windows are owned by the main window.</summary>
		public FloatingWindowOwnerMode FloatingWindowOwnerMode { get; set; }

		/// <summary>Gets or sets whether floating windows show in the task bar.</summary>
		public FloatingWindowShowInTaskBarMode FloatingWindowShowInTaskBarMode { get; set; }

		/// <summary>Gets or sets whether the site is closing down.</summary>
		public bool IsExiting { get; set; }

		/// <summary>Gets or sets whether floating windows are kept within the screen.</summary>
		public bool IsFloatingWindowSnapToScreenEnabled { get; set; } = true;

		/// <summary>
		/// Gets or sets whether a dragged window stays tabbed where it is until it is dropped, with a preview of where it would float,
		/// rather than floating at once; windows that cannot float are always dragged so.
		/// </summary>
		public bool IsTabbedDraggingEnabled { get; set; }

		/// <summary>Gets or sets the gap between snapped floating windows.</summary>
		public double MagnetismGapDistance { get; set; }

		/// <summary>Gets or sets the distance within which floating windows snap to each other.</summary>
		public double MagnetismSnapDistance { get; set; } = 10;

		/// <summary>Gets or sets the primary document.</summary>
		public DockingWindow PrimaryDocument { get; set; }

		/// <summary>Gets the primary dock host, which the template supplies.</summary>
		public DockHost PrimaryDockHost => primaryDockHost;

		/// <summary>Gets or sets the thickness of splitters.</summary>
		public double SplitterSize { get; set; } = 5;

		/// <summary>Gets the tool windows of the site.</summary>
		public ReadOnlyObservableCollection<ToolWindow> ToolWindows => new ReadOnlyObservableCollection<ToolWindow>(toolWindows);

		/// <summary>Gets or sets whether tool windows have close buttons.</summary>
		public bool ToolWindowsHaveCloseButtons { get => GetValue(ToolWindowsHaveCloseButtonsProperty); set => SetValue(ToolWindowsHaveCloseButtonsProperty, value); }

		/// <summary>Gets or sets whether tool window tabs show icons.</summary>
		public bool ToolWindowsHaveTabIcons { get => GetValue(ToolWindowsHaveTabIconsProperty); set => SetValue(ToolWindowsHaveTabIconsProperty, value); }

		/// <summary>Gets or sets whether tool window title bars show icons.</summary>
		public bool ToolWindowsHaveTitleBarIcons { get => GetValue(ToolWindowsHaveTitleBarIconsProperty); set => SetValue(ToolWindowsHaveTitleBarIconsProperty, value); }

		/// <summary>Gets or sets whether tool windows have auto-hide buttons.</summary>
		public bool ToolWindowsHaveToggleAutoHideButtons { get => GetValue(ToolWindowsHaveToggleAutoHideButtonsProperty); set => SetValue(ToolWindowsHaveToggleAutoHideButtonsProperty, value); }

		/// <summary>Gets or sets what a tool window container with one tab shows.</summary>
		public SingleTabLayoutBehavior ToolWindowsSingleTabLayoutBehavior { get => GetValue(ToolWindowsSingleTabLayoutBehaviorProperty); set => SetValue(ToolWindowsSingleTabLayoutBehaviorProperty, value); }

		/// <summary>Gets or sets how tool window tabs that do not fit are shown.</summary>
		public TabOverflowBehavior ToolWindowsTabOverflowBehavior { get => GetValue(ToolWindowsTabOverflowBehaviorProperty); set => SetValue(ToolWindowsTabOverflowBehaviorProperty, value); }

		/// <summary>Gets or sets the side of the tool window tab strips.</summary>
		public Dock ToolWindowsTabStripPlacement { get => GetValue(ToolWindowsTabStripPlacementProperty); set => SetValue(ToolWindowsTabStripPlacementProperty, value); }

		/// <summary>Gets or sets the alignment of the context content in tool window title bars.</summary>
		public ContextContentAlignment ToolWindowsTitleBarContextContentAlignment { get => GetValue(ToolWindowsTitleBarContextContentAlignmentProperty); set => SetValue(ToolWindowsTitleBarContextContentAlignmentProperty, value); }

		/// <summary>Gets or sets the theme of tool window tab items.</summary>
		public ControlTheme ToolWindowTabItemContainerTheme { get => GetValue(ToolWindowTabItemContainerThemeProperty); set => SetValue(ToolWindowTabItemContainerThemeProperty, value); }

		/// <summary>Gets the primary MDI host.</summary>
		internal IMdiHost PrimaryMdiHost => primaryDockHost?.GetMdiHost();

		/// <summary>Gets the dock host that shows documents.</summary>
		internal DockHost DocumentDockHost => PrimaryMdiHost?.DockHost;

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => GetDockHosts().ToArray();

		#endregion

		#region Events

		/// <summary>Occurs when a docking menu opens; handlers may change or cancel it.</summary>
		public event EventHandler<DockingMenuEventArgs> MenuOpening { add => AddHandler(MenuOpeningEvent, value); remove => RemoveHandler(MenuOpeningEvent, value); }

		/// <summary>Occurs when a window becomes the active window.</summary>
		public event EventHandler<DockingWindowEventArgs> WindowActivated { add => AddHandler(WindowActivatedEvent, value); remove => RemoveHandler(WindowActivatedEvent, value); }

		/// <summary>Occurs when a window asks for its default location.</summary>
		public event EventHandler<DockingWindowDefaultLocationEventArgs> WindowDefaultLocationRequested { add => AddHandler(WindowDefaultLocationRequestedEvent, value); remove => RemoveHandler(WindowDefaultLocationRequestedEvent, value); }

		/// <summary>Occurs before windows auto-hide; handlers may change the side or cancel.</summary>
		public event EventHandler<DockingWindowsAutoHidingEventArgs> WindowsAutoHiding { add => AddHandler(WindowsAutoHidingEvent, value); remove => RemoveHandler(WindowsAutoHidingEvent, value); }

		/// <summary>Occurs after windows closed.</summary>
		public event EventHandler<DockingWindowsEventArgs> WindowsClosed { add => AddHandler(WindowsClosedEvent, value); remove => RemoveHandler(WindowsClosedEvent, value); }

		/// <summary>Occurs before windows close; handlers may cancel.</summary>
		public event EventHandler<DockingWindowsEventArgs> WindowsClosing { add => AddHandler(WindowsClosingEvent, value); remove => RemoveHandler(WindowsClosingEvent, value); }

		/// <summary>Occurs after windows moved to another dock host.</summary>
		public event EventHandler<DockingWindowsEventArgs> WindowsDockHostChanged { add => AddHandler(WindowsDockHostChangedEvent, value); remove => RemoveHandler(WindowsDockHostChangedEvent, value); }

		/// <summary>Occurs after windows opened.</summary>
		public event EventHandler<DockingWindowsEventArgs> WindowsOpened { add => AddHandler(WindowsOpenedEvent, value); remove => RemoveHandler(WindowsOpenedEvent, value); }

		/// <summary>Occurs before windows open.</summary>
		public event EventHandler<DockingWindowsEventArgs> WindowsOpening { add => AddHandler(WindowsOpeningEvent, value); remove => RemoveHandler(WindowsOpeningEvent, value); }

		/// <summary>Occurs after the state of windows changed.</summary>
		public event EventHandler<DockingWindowsEventArgs> WindowsStateChanged { add => AddHandler(WindowsStateChangedEvent, value); remove => RemoveHandler(WindowsStateChangedEvent, value); }

		#endregion

		#region Methods

		/// <summary>Closes every tool window and, optionally, every document.</summary>
		public void CloseAll(bool includeDocumentWindows) => DockingManager.CloseAll(includeDocumentWindows, true);

		/// <summary>Creates the default menu of a tool window: Dock, Float, Auto Hide, Document Window and Close.</summary>
		public MenuFlyout CreateToolWindowTabDefaultMenu(ToolWindow toolWindow)
		{
			if (toolWindow == null)
				return null;
			var state = toolWindow.StateCore;
			var items = new[]
			{
				CreateMenuItem(SRName.UICommandMakeDockedWindowText, toolWindow.DockCommand, toolWindow.CanDockResolved && (state != DockingWindowState.Docked || toolWindow.IsFloating)),
				CreateMenuItem(SRName.UICommandMakeFloatingWindowText, new Input.DelegateCommand<object>(_ => DockingManager.MakeFloating(new[] { toolWindow }, null, null)), toolWindow.CanFloatResolved && !toolWindow.IsFloating),
				CreateMenuItem(SRName.UICommandToggleWindowAutoHideStateText, toolWindow.AutoHideCommand, toolWindow.CanAutoHideResolved && state == DockingWindowState.Docked && !toolWindow.IsFloating),
				CreateMenuItem(SRName.UICommandMakeDocumentWindowText, new Input.DelegateCommand<object>(_ => DockingManager.MakeDocument(toolWindow, null)), PrimaryMdiHost != null && state != DockingWindowState.Document),
				CreateMenuItem(SRName.UICommandCloseWindowText, new Input.DelegateCommand<object>(_ => DockingManager.Close(toolWindow, CloseReason.Undefined, false, true)), toolWindow.CanCloseResolved),
			};
			return MenuFactory.Current.CreateMenuFlyout(new MenuFactoryCreateMenuFlyoutOptions { MenuItems = items });
		}

		private static MenuItem CreateMenuItem(SRName name, System.Windows.Input.ICommand command, bool isEnabled)
		{
			var text = StringResources.GetString(name);
			var tab = text.IndexOf('\t');
			var item = MenuFactory.Current.CreateMenuItem(new MenuFactoryCreateMenuItemOptions
			{
				Name = name.ToString(),
				Label = (tab < 0 ? text : text.Substring(0, tab)).Replace("&", "_"),
				Command = command,
			});
			item.IsEnabled = isEnabled;
			return item;
		}

		/// <summary>Raises the <see cref="MenuOpening"/> event.</summary>
		public void OnDockingMenu(DockingMenuEventArgs e)
		{
			e.RoutedEvent = MenuOpeningEvent;
			e.Source = this;
			RaiseEvent(e);
		}

		/// <summary>Creates a workspace, used for floating document windows.</summary>
		public Workspace CreateWorkspace() => new Workspace();

		/// <summary>Creates the handlers that resolve drop targets while a floating window is dragged.</summary>
		internal UndockingMouseHandlers CreateUndockingMouseHandlers(DockHostLayoutHelper layoutHelper)
		{
			undockingMouseHandlers?.Close();
			return undockingMouseHandlers = new UndockingMouseHandlers(this, layoutHelper);
		}

		/// <summary>
		/// Completes the drag of a floating window: docks it to the guide target unless the drag was cancelled; otherwise it stays floating.
		/// Windows held back by the drag float where they were dropped if they can, and else stay where they were.
		/// </summary>
		internal void CompleteFloatingWindowDrag(DockHostLayoutHelper layoutHelper, bool isCanceled, DockGuideTarget target)
		{
			undockingMouseHandlers?.Close();
			undockingMouseHandlers = null;
			var dockHost = layoutHelper?.DockHost;
			if (dockHost == null)
				return;
			if (!isCanceled && target != null && DockingManager.MoveDockHostContent(dockHost, target.Target, target.Side))
				return;
			if (dockHost.HasDeferredContent() && (isCanceled || !DockingManager.FloatDockHostContent(dockHost)))
			{
				dockHost.SetDeferredContent(null);
				dockHost.DeferredContentSetup = null;
				dockHost.TryRemoveEmptyFloatingHost();
			}
		}

		/// <summary>Gets the floating dock hosts.</summary>
		internal IEnumerable<DockHost> GetFloatingDockHostsEnumerable() => floatingDockHosts;

		/// <summary>Gets whether an auto-hide popup may show.</summary>
		public bool IsAutoHidePopupAllowed() => IsEffectivelyVisible;

		/// <summary>Records that a container became active or lost focus.</summary>
		internal void UpdateLastActiveDockingSite(IDockingWindowContainer container, bool isFocused)
		{
			if (container == null)
				return;
			container.IsActive = isFocused;
			if (isFocused && container.SelectedWindow is { } window && ActiveWindow != window)
				ActiveWindow = window;
		}

		/// <summary>Creates a tool window container for the host.</summary>
		internal ToolWindowContainer CreateToolWindowContainer(DockHost dockHost) => new ToolWindowContainer { DockHost = dockHost };

		/// <summary>Creates a tabbed MDI container for the host.</summary>
		internal TabbedMdiContainer CreateTabbedMdiContainer(DockHost dockHost) => new TabbedMdiContainer { DockHost = dockHost };

		/// <summary>Creates a split container for the host.</summary>
		internal static SplitContainer CreateSplitContainer(DockHost dockHost, Orientation orientation) => new SplitContainer { DockHost = dockHost, Orientation = orientation };

		/// <summary>Creates a floating dock host.</summary>
		internal DockHost CreateFloatingDockHost()
		{
			var dockHost = new DockHost();
			dockHost.MakeFloating(this);
			floatingDockHosts.Add(dockHost);
			return dockHost;
		}

		/// <summary>Creates the floating window that shows a floating dock host.</summary>
		internal DockHostLayoutHelper CreateFloatingLayoutHelper(DockHost dockHost, Control origin, Vector offset, bool isDeferred)
		{
			var layoutHelper = dockHost.LayoutHelper ??= new DockHostLayoutHelper10(dockHost);
			if (origin != null && dockHost.GetFloatingWindowLocation() == null && TopLevel.GetTopLevel(origin) != null)
			{
				dockHost.SetFloatingLocation(this.PointToClient(origin.PointToScreen(default)) + offset);
				dockHost.SetFloatingSize(origin.Bounds.Size);
				layoutHelper.DragOffset = offset;
			}
			else if (origin == null && offset != default && dockHost.GetFloatingWindowLocation() == null)
				dockHost.SetFloatingLocation((Point)offset);
			return layoutHelper;
		}

		/// <summary>Removes a floating dock host and closes its window.</summary>
		internal void RemoveFloatingDockHost(DockHost dockHost)
		{
			floatingDockHosts.Remove(dockHost);
			dockHost.LayoutHelper?.Close();
			dockHost.LayoutHelper = null;
		}

		/// <summary>Raises the closing event; returns <c>true</c> if a handler cancelled.</summary>
		internal bool RaiseWindowsClosing(IEnumerable<DockingWindow> windows) => RaiseWindowsEvent(WindowsClosingEvent, windows).Cancel;

		/// <summary>Raises the closed event.</summary>
		internal void RaiseWindowsClosed(IEnumerable<DockingWindow> windows) => RaiseWindowsEvent(WindowsClosedEvent, windows);

		/// <summary>Raises the opening event.</summary>
		internal void RaiseWindowsOpening(IEnumerable<DockingWindow> windows) => RaiseWindowsEvent(WindowsOpeningEvent, windows);

		/// <summary>Raises the opened event.</summary>
		internal void RaiseWindowsOpened(IEnumerable<DockingWindow> windows)
		{
			foreach (var window in windows)
				window.UpdateOpenState();
			RaiseWindowsEvent(WindowsOpenedEvent, windows);
		}

		/// <summary>Raises the state changed event.</summary>
		internal void RaiseWindowsStateChanged(IEnumerable<DockingWindow> windows) => RaiseWindowsEvent(WindowsStateChangedEvent, windows);

		/// <summary>Raises the dock host changed event.</summary>
		internal void RaiseWindowsDockHostChanged(IEnumerable<DockingWindow> windows) => RaiseWindowsEvent(WindowsDockHostChangedEvent, windows);

		/// <summary>Raises the auto-hiding event.</summary>
		internal void RaiseWindowsAutoHiding(DockingWindowsAutoHidingEventArgs e)
		{
			e.RoutedEvent = WindowsAutoHidingEvent;
			e.Source = this;
			RaiseEvent(e);
		}

		/// <summary>Raises the default location event.</summary>
		internal void RaiseWindowDefaultLocationRequested(DockingWindowDefaultLocationEventArgs e)
		{
			e.RoutedEvent = WindowDefaultLocationRequestedEvent;
			e.Source = this;
			RaiseEvent(e);
		}

		private DockingWindowsEventArgs RaiseWindowsEvent(RoutedEvent routedEvent, IEnumerable<DockingWindow> windows)
		{
			var e = new DockingWindowsEventArgs(windows.ToArray()) { RoutedEvent = routedEvent, Source = this };
			RaiseEvent(e);
			return e;
		}

		/// <summary>Gets the open documents.</summary>
		internal IEnumerable<DockingWindow> GetOpenDocuments() => GetOpenWindows().Where(x => x.StateCore == DockingWindowState.Document);

		/// <summary>Gets the open windows.</summary>
		internal IEnumerable<DockingWindow> GetOpenWindows() => toolWindows.Cast<DockingWindow>().Concat(documentWindows).Where(x => x.IsCurrentlyOpen).ToArray();

		/// <summary>Gets every dock host: the primary one and the floating ones.</summary>
		internal IEnumerable<DockHost> GetDockHosts()
		{
			if (primaryDockHost != null)
				yield return primaryDockHost;
			foreach (var dockHost in floatingDockHosts.ToArray())
				yield return dockHost;
		}

		/// <summary>Gets the window with the unique identifier.</summary>
		internal DockingWindow FindWindow(Guid uniqueId) => toolWindows.Cast<DockingWindow>().Concat(documentWindows).FirstOrDefault(x => x.UniqueId == uniqueId);

		/// <summary>Gets whether a window that is not yet created is registered for lazy loading.</summary>
		internal bool IsRegisteredForLazyLoad(Guid uniqueId, DockingWindowItemKind kind)
			=> lazyLoadWindows.TryGetValue(uniqueId, out var window) && (window is XmlToolWindow ? DockingWindowItemKind.Tool : DockingWindowItemKind.Document) == kind;

		/// <summary>Gets the lazily loaded layouts of windows that are not yet created, by unique identifier.</summary>
		internal IDictionary<Guid, XmlDockingWindow> LazyLoadWindows => lazyLoadWindows;

		/// <summary>Closes any auto-hide popup.</summary>
		internal void CloseAutoHidePopups(bool immediate)
		{
			foreach (var dockHost in GetDockHosts())
				dockHost.CloseAutoHidePopup(immediate, false);
		}

		/// <summary>Prepares a window to open in the site; a window whose layout was lazily loaded takes it now.</summary>
		internal void PrepareWindowToOpen(DockingWindow window)
		{
			window.DockSite = this;
			if (lazyLoadWindows.Remove(window.UniqueId, out var layout))
				layout.Deserialize(window);
		}

		/// <summary>Runs after the engine updated the layout.</summary>
		internal void OnManagerLayoutUpdated() => InvalidateMeasure();

		/// <summary>Adds a window to the site's lists.</summary>
		internal void RegisterWindow(DockingWindow window)
		{
			if (window is ToolWindow toolWindow && !toolWindows.Contains(toolWindow))
				toolWindows.Add(toolWindow);
			else if (window is DocumentWindow documentWindow && !documentWindows.Contains(documentWindow))
				documentWindows.Add(documentWindow);
		}

		/// <summary>Removes a window from the site's lists.</summary>
		internal void UnregisterWindow(DockingWindow window)
		{
			if (window is ToolWindow toolWindow)
				toolWindows.Remove(toolWindow);
			else if (window is DocumentWindow documentWindow)
				documentWindows.Remove(documentWindow);
			if (activeWindow == window)
				ActiveWindow = null;
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			switcher = e.NameScope.Find<StandardSwitcher>("PART_Switcher");
			var dockHost = e.NameScope.Find<DockHost>("PART_DockHost");
			if (dockHost == null || dockHost == primaryDockHost)
				return;
			primaryDockHost = dockHost;
			dockHost.MakePrimary(this);
			dockHost.Child = Child;
			DockingManager.CleanUpLayout();
			foreach (var window in GetOpenWindows())
				window.UpdateOpenState();
		}

		/// <inheritdoc/>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || e.Key != Key.Tab || !e.KeyModifiers.HasFlag(KeyModifiers.Control) || switcher == null || switcher.IsOpen)
				return;
			e.Handled = true;
			switcher.IsOpen = true;
			switcher.MoveSelection(e.KeyModifiers.HasFlag(KeyModifiers.Shift) ? -1 : 1);
		}

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == ChildProperty && primaryDockHost != null)
				primaryDockHost.Child = Child;
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new DockSiteAutomationPeer(this);

		#endregion
	}
}
