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
using global::Avalonia.Input;
using global::Avalonia.Layout;
using global::Avalonia.LogicalTree;
using global::Avalonia.Media;
using global::Avalonia.Styling;
using global::Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the area of a <see cref="DockSite"/>, or of one of its floating windows, that hosts docked containers
	/// in its center and auto-hidden containers in tab strips at its sides.
	/// </summary>
	public class DockHost : Control, ITreeNode, IDockGuideTarget, IAutoHideLayoutHost
	{
		private readonly DockPanel autoHidePopup = new DockPanel { IsVisible = false, ZIndex = 1, RenderTransform = new TranslateTransform(), Focusable = true };
		private readonly PropertyAnimator autoHidePopupAnimator = new PropertyAnimator();
		private readonly SplitContainerSplitter autoHideSplitter = new SplitContainerSplitter();
		private ToolWindowContainer autoHidePopupContainer;
		private Dock autoHidePopupSide;
		private readonly ObservableCollection<ToolWindowContainer> autoHideLeft = new ObservableCollection<ToolWindowContainer>();
		private readonly ObservableCollection<ToolWindowContainer> autoHideTop = new ObservableCollection<ToolWindowContainer>();
		private readonly ObservableCollection<ToolWindowContainer> autoHideRight = new ObservableCollection<ToolWindowContainer>();
		private readonly ObservableCollection<ToolWindowContainer> autoHideBottom = new ObservableCollection<ToolWindowContainer>();
		private Control child;
		private ITreeNode deferredContent;
		private DockSite dockSite;
		private WindowState dockState;
		private Point? floatingLocation;
		private Size floatingSize = new Size(300, 200);
		private bool isInvalidated;
		private bool isPrimary;
		private bool isFloating;
		private DockHost originDockHost;
		private DockingWindowState originState;
		private int suspendCount;
		private EventHandler stateChanged, layoutChanged, attached, detached, updated;

		/// <summary>Initializes a new instance of the <see cref="DockHost"/> class.</summary>
		public DockHost()
		{
			LeftTabStrip = CreateTabStrip(Dock.Left, autoHideLeft);
			TopTabStrip = CreateTabStrip(Dock.Top, autoHideTop);
			RightTabStrip = CreateTabStrip(Dock.Right, autoHideRight);
			BottomTabStrip = CreateTabStrip(Dock.Bottom, autoHideBottom);
			Focusable = true;
			AutoHidePopupDelayController = new AutoHidePopupDelayController(this);
			autoHidePopup.Children.Add(autoHideSplitter);
			autoHidePopup.PointerEntered += (_, _) => AutoHidePopupDelayController.OnPopupPointerEntered();
			autoHidePopup.PointerExited += (_, _) => AutoHidePopupDelayController.OnPopupPointerExited();
			AddHandler(GotFocusEvent, (_, e) =>
			{
				if (e.Source != this && !(e.Source is Visual visual && (visual == autoHidePopup || autoHidePopup.IsVisualAncestorOf(visual))))
					CloseAutoHidePopup(false, false);
			}, handledEventsToo: true);
			VisualChildren.Add(autoHidePopup);
			LogicalChildren.Add(autoHidePopup);
		}

		#region Properties

		/// <summary>Gets the auto-hidden containers at the bottom.</summary>
		public IList<ToolWindowContainer> AutoHideBottomContainers => autoHideBottom;

		/// <summary>Gets the auto-hidden containers at the left.</summary>
		public IList<ToolWindowContainer> AutoHideLeftContainers => autoHideLeft;

		/// <summary>Gets the auto-hidden containers at the right.</summary>
		public IList<ToolWindowContainer> AutoHideRightContainers => autoHideRight;

		/// <summary>Gets the auto-hidden containers at the top.</summary>
		public IList<ToolWindowContainer> AutoHideTopContainers => autoHideTop;

		/// <summary>Gets the control that hosts the auto-hide popup, if open.</summary>
		public Control AutoHidePopupHost => IsAutoHidePopupOpen ? autoHidePopup : null;

		/// <summary>Gets the controller of the delays with which the auto-hide popup opens and closes.</summary>
		internal AutoHidePopupDelayController AutoHidePopupDelayController { get; }

		/// <summary>Gets the tool window shown in the auto-hide popup.</summary>
		public ToolWindow AutoHidePopupToolWindow { get; private set; }

		/// <summary>Gets the tab strip at the bottom.</summary>
		public AutoHideTabStrip BottomTabStrip { get; }

		/// <summary>Gets whether every window of the host can close.</summary>
		public bool CanClose => GetWindows().All(x => x.CanCloseResolved);

		/// <summary>Gets or sets the control in the center of the host.</summary>
		public Control Child
		{
			get => child;
			set
			{
				if (child == value)
					return;
				if (child != null)
				{
					LogicalChildren.Remove(child);
					VisualChildren.Remove(child);
				}
				child = value;
				if (child != null)
				{
					(child.Parent as Decorator)?.SetValue(Decorator.ChildProperty, null);
					VisualChildren.Add(child);
					LogicalChildren.Add(child);
				}
				AssignDockHostToContainers();
				if (suspendCount == 0)
					layoutChanged?.Invoke(this, EventArgs.Empty);
				InvalidateMeasure();
			}
		}

		/// <summary>Gets the <see cref="DockSite"/> to which the host belongs.</summary>
		public DockSite DockSite
		{
			get => dockSite;
			internal set
			{
				dockSite = value;
				AssignDockHostToContainers();
			}
		}

		/// <summary>Gets or sets the window state of the floating window of the host.</summary>
		public WindowState DockState
		{
			get => dockState;
			set
			{
				if (dockState == value)
					return;
				dockState = value;
				var window = FloatingWindow;
				if (window != null)
					window.WindowState = value;
				stateChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		/// <summary>Gets whether the host holds exactly one window.</summary>
		public bool HasSingleWindow => GetWindows().Take(2).Count() == 1;

		/// <summary>Gets whether the auto-hide popup is open.</summary>
		public bool IsAutoHidePopupOpen => AutoHidePopupToolWindow != null;

		/// <summary>Gets whether the host holds no open window.</summary>
		public bool IsEmpty => !GetWindows().Any();

		/// <summary>Gets whether the host is shown in a floating window.</summary>
		public bool IsFloatingWindowShown => isFloating && FloatingWindow?.IsVisible == true;

		/// <summary>Gets whether a drag of one of the host's containers takes that container out, rather than moving the host's floating window.</summary>
		public bool HasInnerLayout => LayoutKind == DockHostLayoutKind.Inner;

		/// <summary>Gets the layout kind of the host.</summary>
		internal DockHostLayoutKind LayoutKind
			=> !isFloating ? DockHostLayoutKind.Inner
				: (deferredContent ?? (ITreeNode)(child as IDockedContainer)) is Workspace || deferredContent is DocumentWindow ? DockHostLayoutKind.DocumentHostWindow
				: (deferredContent ?? (ITreeNode)(child as IDockedContainer)) is ToolWindowContainer || deferredContent is ToolWindow ? DockHostLayoutKind.Floating
				: DockHostLayoutKind.Inner;

		/// <summary>Gets the tab strip at the left.</summary>
		public AutoHideTabStrip LeftTabStrip { get; }

		/// <summary>Gets the tab strip at the right.</summary>
		public AutoHideTabStrip RightTabStrip { get; }

		/// <summary>Gets the tab strip at the top.</summary>
		public AutoHideTabStrip TopTabStrip { get; }

		/// <summary>Gets or sets the unique identifier.</summary>
		public Guid UniqueId { get; set; } = Guid.NewGuid();

		/// <summary>Gets or sets the layout object that shows the host in a floating window.</summary>
		internal DockHostLayoutHelper LayoutHelper { get; set; }

		/// <summary>Gets or sets the setup that runs when deferred drag content is hosted.</summary>
		internal Func<DockManager, DockHost, bool, ITreeNode> DeferredContentSetup { get; set; }

		/// <summary>Raised when the host changes.</summary>
		internal event EventHandler<DockHostChangedEventArgs> DockHostChanged;

		private Window FloatingWindow => LayoutHelper?.GetChromedWindow();

		IEnumerable<ITreeNode> ITreeNode.ChildNodes
		{
			get
			{
				var nodes = new List<ITreeNode>();
				if (child is ITreeNode childNode)
					nodes.Add(childNode);
				nodes.AddRange(autoHideLeft.Concat(autoHideTop).Concat(autoHideRight).Concat(autoHideBottom));
				if (deferredContent != null)
					nodes.Add(deferredContent);
				return nodes;
			}
		}

		DockHost IDockTarget.DockHost => this;

		#endregion

		#region Methods

		/// <summary>Starts dragging the floating window of the host.</summary>
		public void BeginFloatingWindowDrag(Vector offset, PointerPressedEventArgs e, PixelPoint? launchWindowPosition) => LayoutHelper?.BeginDrag(e, launchWindowPosition);

		/// <summary>Closes the auto-hide popup.</summary>
		public void CloseAutoHidePopup(bool immediate, bool restoreFocus)
		{
			var toolWindow = AutoHidePopupToolWindow;
			if (toolWindow == null)
				return;
			var hadFocus = autoHidePopup.IsKeyboardFocusWithin;
			AutoHidePopupToolWindow = null;
			RemoveAutoHidePopupContainer();
			if (restoreFocus && hadFocus)
				dockSite?.DockingManager.ActivateNextWindow(toolWindow);
			DockHostChanged?.Invoke(this, new DockHostChangedEventArgs());
		}

		/// <summary>Gets whether the host holds open windows that show in a floating window.</summary>
		public bool ContainsFloatingDockingWindows() => !IsEmpty;

		/// <summary>Gives focus to the most recently active window of the host.</summary>
		public void FocusActiveStatefulElement() => FocusHelper.SetFocusTo(this);

		/// <summary>Gets the side at which the container is auto-hidden, or <c>null</c> if it is not auto-hidden.</summary>
		public Dock? GetDockSideForAutoHide(ToolWindowContainer container)
		{
			if (container == null)
				return null;
			if (autoHideLeft.Contains(container)) return Dock.Left;
			if (autoHideTop.Contains(container)) return Dock.Top;
			if (autoHideRight.Contains(container)) return Dock.Right;
			if (autoHideBottom.Contains(container)) return Dock.Bottom;
			return null;
		}

		/// <summary>Gets the side of the host that the docked element touches along most of its length.</summary>
		internal Dock? GetNearestSide(Control element)
		{
			var origin = element?.TranslatePoint(default, this);
			if (origin == null || Bounds.Width <= 0 || Bounds.Height <= 0)
				return null;
			var rect = new Rect(origin.Value, element.Bounds.Size);
			var sides = new[]
			{
				(Side: Dock.Left, Distance: rect.Left, Length: rect.Height / Bounds.Height),
				(Side: Dock.Top, Distance: rect.Top, Length: rect.Width / Bounds.Width),
				(Side: Dock.Right, Distance: Bounds.Width - rect.Right, Length: rect.Height / Bounds.Height),
				(Side: Dock.Bottom, Distance: Bounds.Height - rect.Bottom, Length: rect.Width / Bounds.Width),
			};
			return sides.OrderBy(x => Math.Max(x.Distance, 10)).ThenByDescending(x => x.Length).First().Side;
		}

		/// <summary>Gets the location of the floating window.</summary>
		public Point? GetFloatingWindowLocation() => floatingLocation;

		/// <summary>Gets the size of the floating window.</summary>
		public Size GetFloatingWindowSize() => floatingSize;

		/// <summary>Gets the window state of the floating window.</summary>
		public WindowState GetFloatingWindowState() => dockState;

		/// <summary>Gets whether the floating window has an owner.</summary>
		public bool GetIsOwned() => dockSite?.FloatingWindowOwnerMode == FloatingWindowOwnerMode.Always || dockSite != null;

		/// <summary>Gets whether the floating window shows its own title bar.</summary>
		public bool GetIsTitleBarVisible() => LayoutKind != DockHostLayoutKind.Floating;

		/// <summary>Gets whether the floating window shows in the task bar.</summary>
		public bool GetShowInTaskbar() => dockSite?.FloatingWindowShowInTaskBarMode == FloatingWindowShowInTaskBarMode.Always;

		/// <summary>Gets the window state of the floating window.</summary>
		public WindowState GetWindowState() => dockState;

		/// <summary>Sets the location of the floating window.</summary>
		public void SetFloatingWindowLocation(Point? location)
		{
			floatingLocation = location;
			LayoutHelper?.ApplyBounds();
		}

		/// <summary>Sets the size of the floating window.</summary>
		public void SetFloatingWindowSize(Size size)
		{
			floatingSize = size;
			LayoutHelper?.ApplyBounds();
		}

		/// <summary>Sets the window state of the floating window.</summary>
		public void SetFloatingWindowState(WindowState state) => DockState = state;

		/// <summary>Adds a handler of the state changed event.</summary>
		internal void AddStateChangedHandler(EventHandler handler) => stateChanged += handler;

		/// <summary>Removes a handler of the state changed event.</summary>
		internal void RemoveStateChangedHandler(EventHandler handler) => stateChanged -= handler;

		/// <summary>Adds a handler of the layout changed event.</summary>
		internal void AddLayoutChangedHandler(EventHandler handler) => layoutChanged += handler;

		/// <summary>Removes a handler of the layout changed event.</summary>
		internal void RemoveLayoutChangedHandler(EventHandler handler) => layoutChanged -= handler;

		/// <summary>Adds a handler of the attached event.</summary>
		internal void AddAttachedHandler(EventHandler handler) => attached += handler;

		/// <summary>Removes a handler of the attached event.</summary>
		internal void RemoveAttachedHandler(EventHandler handler) => attached -= handler;

		/// <summary>Adds a handler of the detached event.</summary>
		internal void AddDetachedHandler(EventHandler handler) => detached += handler;

		/// <summary>Removes a handler of the detached event.</summary>
		internal void RemoveDetachedHandler(EventHandler handler) => detached -= handler;

		/// <summary>Adds a handler of the updated event.</summary>
		internal void AddUpdatedHandler(EventHandler handler) => updated += handler;

		/// <summary>Removes a handler of the updated event.</summary>
		internal void RemoveUpdatedHandler(EventHandler handler) => updated -= handler;

		/// <summary>Gets the auto-hide containers of a side.</summary>
		internal IList<ToolWindowContainer> GetAutoHideContainers(Dock side) => side switch
		{
			Dock.Left => autoHideLeft,
			Dock.Top => autoHideTop,
			Dock.Bottom => autoHideBottom,
			_ => autoHideRight,
		};

		/// <summary>Gets whether the auto-hide popup is kept open, because it holds focus.</summary>
		internal bool IsAutoHidePopupHoldingFocus() => autoHidePopup.IsKeyboardFocusWithin;

		/// <summary>Opens the auto-hide popup of the tool window: its container slides out from the side of its tab.</summary>
		internal void OpenAutoHidePopup(ToolWindow toolWindow)
		{
			var container = toolWindow?.ParentContainer;
			if (GetDockSideForAutoHide(container) is not { } side || dockSite?.IsAutoHidePopupAllowed() == false)
				return;
			RemoveAutoHidePopupContainer();
			AutoHidePopupToolWindow = toolWindow;
			autoHidePopupContainer = container;
			autoHidePopupSide = side;
			var isHorizontal = side is Dock.Left or Dock.Right;
			var splitterSize = dockSite?.SplitterSize ?? 5;
			var size = toolWindow.GetContainerAutoHideSize();
			autoHideSplitter.Orientation = isHorizontal ? Orientation.Horizontal : Orientation.Vertical;
			autoHideSplitter.ElementBefore = side is Dock.Left or Dock.Top ? container : null;
			autoHideSplitter.ElementAfter = side is Dock.Right or Dock.Bottom ? container : null;
			DockPanel.SetDock(autoHideSplitter, side switch { Dock.Left => Dock.Right, Dock.Top => Dock.Bottom, Dock.Right => Dock.Left, _ => Dock.Top });
			autoHideSplitter.Width = isHorizontal ? splitterSize : double.NaN;
			autoHideSplitter.Height = isHorizontal ? double.NaN : splitterSize;
			autoHidePopup.Width = isHorizontal ? size.Width + splitterSize : double.NaN;
			autoHidePopup.Height = isHorizontal ? double.NaN : size.Height + splitterSize;
			autoHidePopup.Children.Add(container);
			autoHidePopup.IsVisible = true;
			var offsetProperty = isHorizontal ? TranslateTransform.XProperty : TranslateTransform.YProperty;
			var offset = (side is Dock.Left or Dock.Top ? -1 : 1) * (isHorizontal ? autoHidePopup.Width : autoHidePopup.Height);
			autoHidePopupAnimator.Animate(autoHidePopup, new[] { new Setter(offsetProperty, offset) }, new[] { new Setter(offsetProperty, 0d) },
				TimeSpan.FromMilliseconds(150), AnimationSettings.Instance.StandardEnterEasing, null);
			DockHostChanged?.Invoke(this, new DockHostChangedEventArgs());
			InvalidateMeasure();
		}

		/// <summary>Takes the container out of the auto-hide popup and hides the popup.</summary>
		private void RemoveAutoHidePopupContainer()
		{
			if (autoHidePopupContainer != null)
				autoHidePopup.Children.Remove(autoHidePopupContainer);
			autoHidePopupContainer = null;
			autoHideSplitter.ElementBefore = autoHideSplitter.ElementAfter = null;
			autoHidePopup.IsVisible = false;
			InvalidateMeasure();
		}

		/// <summary>Lays out the auto-hide popup again after its container was resized.</summary>
		void IAutoHideLayoutHost.UpdateLayoutAfterAutoHideResize() => InvalidateMeasure();

		/// <summary>Gets the MDI host of the host's workspace.</summary>
		internal IMdiHost GetMdiHost() => TreeSearch.FindDescendants<Workspace>(this).FirstOrDefault()?.GetNode().Content as IMdiHost;

		/// <summary>Shows or hides the host.</summary>
		internal void SetIsVisible(bool visible) => IsVisible = visible;

		/// <summary>Marks the host as invalidated by the engine, or as updated.</summary>
		internal void SetIsInvalidated(bool invalidated) => isInvalidated = invalidated;

		/// <summary>Gets whether the host is a floating host.</summary>
		internal bool IsFloatingHost() => isFloating;

		/// <summary>Removes the host from its site when it is an empty floating host.</summary>
		/// <returns><c>true</c> if the host was removed.</returns>
		internal bool TryRemoveEmptyFloatingHost()
		{
			if (!isFloating || !IsEmpty || deferredContent != null || autoHideLeft.Count + autoHideTop.Count + autoHideRight.Count + autoHideBottom.Count > 0)
				return false;
			detached?.Invoke(this, EventArgs.Empty);
			dockSite?.RemoveFloatingDockHost(this);
			return true;
		}

		/// <summary>Sets the host from which a floating drag host came.</summary>
		internal void SetOriginDockHost(DockHost dockHost) => originDockHost = dockHost;

		/// <summary>Gets whether the floating window of the host waits to be shown.</summary>
		internal bool IsFloatingWindowPending() => isFloating && deferredContent == null && !IsEmpty && LayoutHelper != null && FloatingWindow?.IsVisible != true;

		/// <summary>Gets the deferred drag content.</summary>
		internal ITreeNode GetDeferredContent() => deferredContent;

		/// <summary>Gets whether the host is the primary host of its site.</summary>
		internal bool IsPrimary() => isPrimary;

		/// <summary>Assigns the host to every container below it, but not to deferred drag content, which stays in its own host.</summary>
		internal void AssignDockHostToContainers()
		{
			foreach (var item in TreeSearch.FindDescendants<IDockedContainer>(this, x => x != deferredContent))
				item.GetNode().DockHost = this;
			var mdiHost = child is Workspace workspace ? workspace.Content as IMdiHost : null;
			if (mdiHost != null)
				mdiHost.DockHost = this;
		}

		/// <summary>Sets the deferred drag content.</summary>
		internal void SetDeferredContent(ITreeNode content) => deferredContent = content;

		/// <summary>Sets the state of the windows from which a floating drag host came.</summary>
		internal void SetOriginState(DockingWindowState state) => originState = state;

		/// <summary>Updates the floating window of the host.</summary>
		internal void UpdateFloatingWindow() => LayoutHelper?.Refresh();

		/// <summary>Shows the floating window.</summary>
		internal void ShowFloatingWindow(bool activate) => LayoutHelper?.ShowChromedWindow(false, activate, false);

		/// <summary>Sets the location of the floating window.</summary>
		internal void SetFloatingLocation(Point? location) => floatingLocation = location;

		/// <summary>Raises the updated event.</summary>
		internal void RaiseUpdated()
		{
			updated?.Invoke(this, EventArgs.Empty);
			InvalidateMeasure();
		}

		/// <summary>Suspends or resumes layout change notifications while the child is replaced.</summary>
		internal void SuspendLayoutChanges(bool suspend) => suspendCount += suspend ? 1 : -1;

		/// <summary>Sets the size of the floating window.</summary>
		internal void SetFloatingSize(Size size) => floatingSize = size;

		/// <summary>Gets whether the host holds deferred drag content.</summary>
		internal bool HasDeferredContent() => deferredContent != null;

		/// <summary>Marks the host as the primary host of the site.</summary>
		internal void MakePrimary(DockSite site)
		{
			isPrimary = true;
			DockSite = site;
			attached?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Marks the host as a floating host of the site.</summary>
		internal void MakeFloating(DockSite site)
		{
			isFloating = true;
			DockSite = site;
		}

		/// <summary>Gets the open windows of the host.</summary>
		internal IEnumerable<DockingWindow> GetWindows() => TreeSearch.FindDescendants<DockingWindow>(this).Select(x => x.GetNode());

		DockingWindowState IDockTarget.GetState(Dock? side) => DockingWindowState.Docked;

		bool IDockGuideTarget.HasDockGuides => true;

		bool IDockGuideTarget.RequiresReverseOrderInsertion => false;

		bool IDockGuideTarget.SupportsAttach(DockHost guestHost) => false;

		bool IDockGuideTarget.SupportsInnerSideDock(DockHost guestHost) => false;

		/// <summary>Gets whether a dragged host may dock at the sides of the host: the primary host takes tool windows.</summary>
		bool IDockGuideTarget.SupportsOuterSideDock(DockHost guestHost) => isPrimary && guestHost != null && guestHost.LayoutKind != DockHostLayoutKind.DocumentHostWindow;

		private AutoHideTabStrip CreateTabStrip(Dock side, ObservableCollection<ToolWindowContainer> containers)
		{
			var strip = new AutoHideTabStrip { Side = side, ItemsSource = containers };
			containers.CollectionChanged += (_, _) =>
			{
				foreach (var container in containers)
					container.DockHost = this;
				if (autoHidePopupContainer != null && GetDockSideForAutoHide(autoHidePopupContainer) == null)
					CloseAutoHidePopup(true, false);
				InvalidateMeasure();
			};
			VisualChildren.Add(strip);
			LogicalChildren.Add(strip);
			return strip;
		}

		private IEnumerable<(AutoHideTabStrip Strip, Dock Side)> VisibleStrips()
		{
			if (autoHideLeft.Any(x => x.Windows.Count > 0)) yield return (LeftTabStrip, Dock.Left);
			if (autoHideTop.Any(x => x.Windows.Count > 0)) yield return (TopTabStrip, Dock.Top);
			if (autoHideRight.Any(x => x.Windows.Count > 0)) yield return (RightTabStrip, Dock.Right);
			if (autoHideBottom.Any(x => x.Windows.Count > 0)) yield return (BottomTabStrip, Dock.Bottom);
		}

		/// <inheritdoc/>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
		{
			base.OnPropertyChanged(change);
			if (change.Property == IsKeyboardFocusWithinProperty && !IsKeyboardFocusWithin)
				CloseAutoHidePopup(false, false);
		}

		/// <inheritdoc/>
		protected override Size MeasureOverride(Size availableSize)
		{
			var remaining = availableSize;
			foreach (var strip in new[] { LeftTabStrip, TopTabStrip, RightTabStrip, BottomTabStrip })
				strip.IsVisible = false;
			foreach (var (strip, side) in VisibleStrips())
			{
				strip.IsVisible = true;
				strip.Measure(remaining);
				remaining = side is Dock.Left or Dock.Right
					? remaining.WithWidth(Math.Max(0, remaining.Width - strip.DesiredSize.Width))
					: remaining.WithHeight(Math.Max(0, remaining.Height - strip.DesiredSize.Height));
			}
			child?.Measure(remaining);
			autoHidePopup.Measure(remaining);
			var childSize = child?.DesiredSize ?? default;
			return new Size(Math.Min(availableSize.Width, childSize.Width + availableSize.Width - remaining.Width), Math.Min(availableSize.Height, childSize.Height + availableSize.Height - remaining.Height));
		}

		/// <inheritdoc/>
		protected override Size ArrangeOverride(Size finalSize)
		{
			var rect = new Rect(finalSize);
			foreach (var (strip, side) in VisibleStrips())
			{
				var size = strip.DesiredSize;
				switch (side)
				{
					case Dock.Left:
						strip.Arrange(new Rect(rect.X, rect.Y, size.Width, rect.Height));
						rect = new Rect(rect.X + size.Width, rect.Y, Math.Max(0, rect.Width - size.Width), rect.Height);
						break;
					case Dock.Top:
						strip.Arrange(new Rect(rect.X, rect.Y, rect.Width, size.Height));
						rect = new Rect(rect.X, rect.Y + size.Height, rect.Width, Math.Max(0, rect.Height - size.Height));
						break;
					case Dock.Right:
						strip.Arrange(new Rect(rect.Right - size.Width, rect.Y, size.Width, rect.Height));
						rect = rect.WithWidth(Math.Max(0, rect.Width - size.Width));
						break;
					default:
						strip.Arrange(new Rect(rect.X, rect.Bottom - size.Height, rect.Width, size.Height));
						rect = rect.WithHeight(Math.Max(0, rect.Height - size.Height));
						break;
				}
			}
			child?.Arrange(rect);
			var popupSize = autoHidePopup.DesiredSize;
			autoHidePopup.Arrange(autoHidePopupSide switch
			{
				Dock.Left => rect.WithWidth(popupSize.Width),
				Dock.Top => rect.WithHeight(popupSize.Height),
				Dock.Right => new Rect(rect.Right - popupSize.Width, rect.Y, popupSize.Width, rect.Height),
				_ => new Rect(rect.X, rect.Bottom - popupSize.Height, rect.Width, popupSize.Height),
			});
			return finalSize;
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new DockHostAutomationPeer(this);

		#endregion
	}
}
