using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Internal;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Templates;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the base class of a window that can be docked within a <see cref="DockSite"/>.
	/// </summary>
	public abstract class DockingWindow : ContentControl, ITreeNode, IDockTarget
	{
		private DockSite dockSite;
		private IDockingWindowContainer container;
		private Size containerDockedSize = new Size(200, 200);
		private DateTime lastActiveDateTime;
		private bool isOpenField;
		private Guid uniqueId = Guid.NewGuid();

		#region Properties

		/// <summary>Identifies the <see cref="CanAttach"/> property.</summary>
		public static readonly StyledProperty<bool?> CanAttachProperty = AvaloniaProperty.Register<DockingWindow, bool?>(nameof(CanAttach));

		/// <summary>Identifies the <see cref="CanClose"/> property.</summary>
		public static readonly StyledProperty<bool?> CanCloseProperty = AvaloniaProperty.Register<DockingWindow, bool?>(nameof(CanClose));

		/// <summary>Identifies the <see cref="CanCloseResolved"/> property.</summary>
		public static readonly StyledProperty<bool> CanCloseResolvedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(CanCloseResolved), true);

		/// <summary>Identifies the <see cref="CanDock"/> property.</summary>
		public static readonly StyledProperty<bool?> CanDockProperty = AvaloniaProperty.Register<DockingWindow, bool?>(nameof(CanDock));

		/// <summary>Identifies the <see cref="CanDragTab"/> property.</summary>
		public static readonly StyledProperty<bool?> CanDragTabProperty = AvaloniaProperty.Register<DockingWindow, bool?>(nameof(CanDragTab));

		/// <summary>Identifies the <see cref="CanFloat"/> property.</summary>
		public static readonly StyledProperty<bool?> CanFloatProperty = AvaloniaProperty.Register<DockingWindow, bool?>(nameof(CanFloat));

		/// <summary>Identifies the <see cref="CanStandardMdiMaximizeResolved"/> property.</summary>
		public static readonly StyledProperty<bool> CanStandardMdiMaximizeResolvedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(CanStandardMdiMaximizeResolved), true);

		/// <summary>Identifies the <see cref="CanStandardMdiMinimizeResolved"/> property.</summary>
		public static readonly StyledProperty<bool> CanStandardMdiMinimizeResolvedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(CanStandardMdiMinimizeResolved), true);

		/// <summary>Identifies the <see cref="ContainerMaxSize"/> property.</summary>
		public static readonly StyledProperty<Size> ContainerMaxSizeProperty = AvaloniaProperty.Register<DockingWindow, Size>(nameof(ContainerMaxSize), new Size(double.PositiveInfinity, double.PositiveInfinity));

		/// <summary>Identifies the <see cref="ContainerMinSize"/> property.</summary>
		public static readonly StyledProperty<Size> ContainerMinSizeProperty = AvaloniaProperty.Register<DockingWindow, Size>(nameof(ContainerMinSize), new Size(40, 40));

		/// <summary>Identifies the <see cref="Icon"/> property.</summary>
		public static readonly StyledProperty<object> IconProperty = AvaloniaProperty.Register<DockingWindow, object>(nameof(Icon));

		/// <summary>Identifies the <see cref="IconTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> IconTemplateProperty = AvaloniaProperty.Register<DockingWindow, IDataTemplate>(nameof(IconTemplate));

		/// <summary>Identifies the <see cref="IsActive"/> property.</summary>
		public static readonly StyledProperty<bool> IsActiveProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(IsActive));

		/// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
		public static readonly DirectProperty<DockingWindow, bool> IsOpenProperty = AvaloniaProperty.RegisterDirect<DockingWindow, bool>(nameof(IsOpen), x => x.IsOpen);

		/// <summary>Identifies the <see cref="IsSelected"/> property.</summary>
		public static readonly StyledProperty<bool> IsSelectedProperty = AvaloniaProperty.Register<DockingWindow, bool>(nameof(IsSelected));

		/// <summary>Identifies the <see cref="StandardMdiBounds"/> property.</summary>
		public static readonly StyledProperty<Rect> StandardMdiBoundsProperty = AvaloniaProperty.Register<DockingWindow, Rect>(nameof(StandardMdiBounds));

		/// <summary>Identifies the <see cref="StandardMdiTitleBarContextContentTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> StandardMdiTitleBarContextContentTemplateProperty = AvaloniaProperty.Register<DockingWindow, IDataTemplate>(nameof(StandardMdiTitleBarContextContentTemplate));

		/// <summary>Identifies the <see cref="StandardMdiWindowState"/> property.</summary>
		public static readonly StyledProperty<WindowState> StandardMdiWindowStateProperty = AvaloniaProperty.Register<DockingWindow, WindowState>(nameof(StandardMdiWindowState));

		/// <summary>Identifies the <see cref="TabFlashColor"/> property.</summary>
		public static readonly StyledProperty<Color> TabFlashColorProperty = AvaloniaProperty.Register<DockingWindow, Color>(nameof(TabFlashColor), Colors.Transparent);

		/// <summary>Identifies the <see cref="TabFlashMode"/> property.</summary>
		public static readonly StyledProperty<TabFlashMode> TabFlashModeProperty = AvaloniaProperty.Register<DockingWindow, TabFlashMode>(nameof(TabFlashMode));

		/// <summary>Identifies the <see cref="TabTintColor"/> property.</summary>
		public static readonly StyledProperty<Color> TabTintColorProperty = AvaloniaProperty.Register<DockingWindow, Color>(nameof(TabTintColor), Colors.Transparent);

		/// <summary>Identifies the <see cref="TabToolTip"/> property.</summary>
		public static readonly StyledProperty<object> TabToolTipProperty = AvaloniaProperty.Register<DockingWindow, object>(nameof(TabToolTip));

		/// <summary>Identifies the <see cref="Title"/> property.</summary>
		public static readonly StyledProperty<string> TitleProperty = AvaloniaProperty.Register<DockingWindow, string>(nameof(Title));

		/// <summary>Identifies the <see cref="WindowGroupName"/> property.</summary>
		public static readonly StyledProperty<string> WindowGroupNameProperty = AvaloniaProperty.Register<DockingWindow, string>(nameof(WindowGroupName));

		/// <summary>The reason of the last close.</summary>
		internal static readonly StyledProperty<CloseReason> CloseReasonProperty = AvaloniaProperty.Register<DockingWindow, CloseReason>("CloseReason");

		/// <summary>A flag that is cleared when the window is removed from its container.</summary>
		internal static readonly StyledProperty<bool> IsContainedProperty = AvaloniaProperty.Register<DockingWindow, bool>("IsContained");

		/// <summary>Identifies the <see cref="DefaultLocationRequested"/> routed event.</summary>
		public static readonly RoutedEvent<DockingWindowDefaultLocationEventArgs> DefaultLocationRequestedEvent =
			RoutedEvent.Register<DockingWindow, DockingWindowDefaultLocationEventArgs>(nameof(DefaultLocationRequested), RoutingStrategies.Direct);

		static DockingWindow()
		{
			FocusableProperty.OverrideDefaultValue<DockingWindow>(true);
			CanAttachProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.UpdateCanAttachResolved());
			CanCloseProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.UpdateCanCloseResolved());
			CanDockProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.UpdateCanDockResolved());
			CanDragTabProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.UpdateCanDragTabResolved());
			IsActiveProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.PseudoClasses.Set(":active", x.IsActive));
			IsSelectedProperty.Changed.AddClassHandler<DockingWindow>((x, _) => x.PseudoClasses.Set(":selected", x.IsSelected));
		}

		/// <summary>Gets or sets whether the window may attach to other containers as a tab; <c>null</c> uses the default.</summary>
		public bool? CanAttach { get => GetValue(CanAttachProperty); set => SetValue(CanAttachProperty, value); }

		/// <summary>Gets the resolved value of <see cref="CanAttach"/>.</summary>
		public bool CanAttachResolved { get; private set; } = true;

		/// <summary>Gets or sets whether the window may be closed; <c>null</c> uses the default.</summary>
		public bool? CanClose { get => GetValue(CanCloseProperty); set => SetValue(CanCloseProperty, value); }

		/// <summary>Gets the resolved value of <see cref="CanClose"/>.</summary>
		public bool CanCloseResolved => GetValue(CanCloseResolvedProperty);

		/// <summary>Gets or sets whether the window may dock; <c>null</c> uses the default.</summary>
		public bool? CanDock { get => GetValue(CanDockProperty); set => SetValue(CanDockProperty, value); }

		/// <summary>Gets the resolved value of <see cref="CanDock"/>.</summary>
		public bool CanDockResolved { get; private set; } = true;

		/// <summary>Gets or sets whether the tab of the window may be dragged; <c>null</c> uses the default.</summary>
		public bool? CanDragTab { get => GetValue(CanDragTabProperty); set => SetValue(CanDragTabProperty, value); }

		/// <summary>Gets the resolved value of <see cref="CanDragTab"/>.</summary>
		public bool CanDragTabResolved { get; private set; } = true;

		/// <summary>Gets or sets whether the window may float; <c>null</c> uses the default.</summary>
		public bool? CanFloat { get => GetValue(CanFloatProperty); set => SetValue(CanFloatProperty, value); }

		/// <summary>Gets the resolved value of <see cref="CanFloat"/>.</summary>
		public bool CanFloatResolved => CanFloat ?? true;

		/// <summary>Gets whether the window may be maximized in a standard MDI host.</summary>
		public bool CanStandardMdiMaximizeResolved => GetValue(CanStandardMdiMaximizeResolvedProperty);

		/// <summary>Gets whether the window may be minimized in a standard MDI host.</summary>
		public bool CanStandardMdiMinimizeResolved => GetValue(CanStandardMdiMinimizeResolvedProperty);

		/// <summary>Gets or sets the size that a container of this window takes when docked.</summary>
		public Size ContainerDockedSize { get => containerDockedSize; set => containerDockedSize = value; }

		/// <summary>Gets or sets the largest size of a container of this window.</summary>
		public Size ContainerMaxSize { get => GetValue(ContainerMaxSizeProperty); set => SetValue(ContainerMaxSizeProperty, value); }

		/// <summary>Gets the resolved largest size of a container of this window.</summary>
		public Size ContainerMaxSizeResolved => ContainerMaxSize;

		/// <summary>Gets or sets the smallest size of a container of this window.</summary>
		public Size ContainerMinSize { get => GetValue(ContainerMinSizeProperty); set => SetValue(ContainerMinSizeProperty, value); }

		/// <summary>Gets the resolved smallest size of a container of this window.</summary>
		public Size ContainerMinSizeResolved => ContainerMinSize;

		/// <summary>Gets the control that presents the content of the window.</summary>
		internal Control ContentHost => Presenter;

		/// <summary>Gets the <see cref="DockHost"/> in which the window is open.</summary>
		public DockHost DockHost => container?.DockHost;

		/// <summary>Gets or sets the <see cref="DockSite"/> to which the window belongs.</summary>
		public DockSite DockSite
		{
			get => dockSite;
			set
			{
				if (dockSite == value)
					return;
				var oldDockSite = dockSite;
				dockSite = value;
				oldDockSite?.UnregisterWindow(this);
				value?.RegisterWindow(this);
			}
		}

		/// <summary>Gets or sets the icon of the window.</summary>
		public object Icon { get => GetValue(IconProperty); set => SetValue(IconProperty, value); }

		/// <summary>Gets or sets the template of the icon.</summary>
		public IDataTemplate IconTemplate { get => GetValue(IconTemplateProperty); set => SetValue(IconTemplateProperty, value); }

		/// <summary>Gets whether the window is the active window of its dock site.</summary>
		public bool IsActive => GetValue(IsActiveProperty);

		/// <summary>Gets whether the window is currently in a container.</summary>
		public bool IsCurrentlyOpen => container != null;

		/// <summary>Gets whether the window is shown in a floating dock host.</summary>
		public bool IsFloating => DockHost?.IsFloatingHost() ?? false;

		/// <summary>Gets whether the window is open.</summary>
		public bool IsOpen => isOpenField;

		/// <summary>Gets whether the window is the selected window of its container.</summary>
		public bool IsSelected => GetValue(IsSelectedProperty);

		/// <summary>Gets the date and time at which the window was last active.</summary>
		public DateTime LastActiveDateTime { get => lastActiveDateTime; internal set => lastActiveDateTime = value; }

		/// <summary>Gets the container in which the window is open.</summary>
		public DockingWindowContainerBase ParentContainer => container as DockingWindowContainerBase;

		/// <summary>Gets or sets how the window sizes to its content.</summary>
		public SizeToContentModes SizeToContentModes { get; set; }

		/// <summary>Gets or sets the bounds of the window in a standard MDI host.</summary>
		public Rect StandardMdiBounds { get => GetValue(StandardMdiBoundsProperty); set => SetValue(StandardMdiBoundsProperty, value); }

		/// <summary>Gets or sets the template of the context content of the title bar in a standard MDI host.</summary>
		public IDataTemplate StandardMdiTitleBarContextContentTemplate { get => GetValue(StandardMdiTitleBarContextContentTemplateProperty); set => SetValue(StandardMdiTitleBarContextContentTemplateProperty, value); }

		/// <summary>Gets or sets the window state in a standard MDI host.</summary>
		public WindowState StandardMdiWindowState { get => GetValue(StandardMdiWindowStateProperty); set => SetValue(StandardMdiWindowStateProperty, value); }

		/// <summary>Gets the state of the window, or the state it had when last open.</summary>
		public DockingWindowState State => StateCore;

		/// <summary>Gets or sets the state of the window.</summary>
		internal DockingWindowState StateCore { get; set; }

		/// <summary>Gets or sets the colour in which the tab flashes.</summary>
		public Color TabFlashColor { get => GetValue(TabFlashColorProperty); set => SetValue(TabFlashColorProperty, value); }

		/// <summary>Gets or sets how the tab flashes.</summary>
		public TabFlashMode TabFlashMode { get => GetValue(TabFlashModeProperty); set => SetValue(TabFlashModeProperty, value); }

		/// <summary>Gets or sets the tint colour of the tab.</summary>
		public Color TabTintColor { get => GetValue(TabTintColorProperty); set => SetValue(TabTintColorProperty, value); }

		/// <summary>Gets or sets the tool tip of the tab.</summary>
		public object TabToolTip { get => GetValue(TabToolTipProperty); set => SetValue(TabToolTipProperty, value); }

		/// <summary>Gets or sets the title.</summary>
		public string Title { get => GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

		/// <summary>Gets or sets the unique identifier.</summary>
		public Guid UniqueId { get => uniqueId; set => uniqueId = value; }

		/// <summary>Gets or sets the name of the group of windows that open beside each other.</summary>
		public string WindowGroupName { get => GetValue(WindowGroupNameProperty); set => SetValue(WindowGroupNameProperty, value); }

		/// <summary>Gets the container in which the window is open.</summary>
		internal IDockingWindowContainer CurrentContainer => container;

		/// <summary>Occurs when the window asks for its default location.</summary>
		public event EventHandler<DockingWindowDefaultLocationEventArgs> DefaultLocationRequested
		{
			add => AddHandler(DefaultLocationRequestedEvent, value);
			remove => RemoveHandler(DefaultLocationRequestedEvent, value);
		}

		#endregion

		#region Methods

		/// <summary>Opens the window if needed, brings it into view and activates it.</summary>
		/// <param name="focus">Whether the window becomes the active window and gets focus.</param>
		public void Activate(bool focus)
		{
			DockSite?.DockingManager.ShowWindow(this, focus);
		}

		/// <summary>Opens the window in the target, as a tab beside the target's windows.</summary>
		/// <param name="target">The container, window or host in which the window opens.</param>
		public void AttachTo(IDockTarget target)
		{
			if (target != null)
				DockSite?.DockingManager.DockWindows(new[] { this }, target.GetState(null), target);
		}

		/// <summary>Docks the window at a side of the target, in a new container.</summary>
		/// <param name="target">The container, window or host beside which the window docks.</param>
		/// <param name="side">The side of the target.</param>
		public void DockTo(IDockTarget target, Dock side)
		{
			DockSite?.DockingManager.DockWindow(this, target, side);
		}

		/// <summary>Closes the window.</summary>
		/// <returns><c>true</c> if the window was closed; <c>false</c> if the close was cancelled.</returns>
		public bool Close()
		{
			var dockSite = DockSite;
			return dockSite != null && dockSite.DockingManager.Close(this, CloseReason.Undefined, false, true);
		}

		/// <summary>Gets the size that the container of the window has, or last had, when docked.</summary>
		public Size GetDockedSize() => (container as IDockedContainer)?.DockedSize ?? ContainerDockedSize;

		/// <summary>Gets the index of the window in its container, or -1.</summary>
		public int GetIndexInContainer() => container?.Windows.ToList().IndexOf(this) ?? -1;

		/// <inheritdoc/>
		public DockingWindowState GetState(Dock? side) => side == null ? StateCore : (this is ToolWindow ? DockingWindowState.Docked : DockingWindowState.Document);

		/// <summary>Recomputes <see cref="CanAttachResolved"/>.</summary>
		public void UpdateCanAttachResolved() => CanAttachResolved = CanAttach ?? true;

		/// <summary>Recomputes <see cref="CanCloseResolved"/>.</summary>
		public void UpdateCanCloseResolved() => SetValue(CanCloseResolvedProperty, CanClose ?? true);

		/// <summary>Recomputes <see cref="CanDockResolved"/>.</summary>
		public void UpdateCanDockResolved() => CanDockResolved = CanDock ?? true;

		/// <summary>Recomputes <see cref="CanDragTabResolved"/>.</summary>
		public void UpdateCanDragTabResolved() => CanDragTabResolved = CanDragTab ?? true;

		/// <summary>Sets the container in which the window is open, or <c>null</c> when it is removed.</summary>
		internal void SetContainer(IDockingWindowContainer newContainer)
		{
			container = newContainer;
			if (newContainer is DockingWindowContainerBase containerBase)
				StateCore = containerBase.State;
		}

		/// <summary>Refreshes the state of the window after it was moved.</summary>
		internal void UpdateOpenState()
		{
			var isOpen = IsCurrentlyOpen;
			SetAndRaise(IsOpenProperty, ref isOpenField, isOpen);
			if (isOpen)
				ContainerDockedSize = GetDockedSize();
		}

		/// <summary>Marks the window as open again after a close was cancelled.</summary>
		internal void SetIsOpen(bool isOpen)
		{
			SetAndRaise(IsOpenProperty, ref isOpenField, isOpen);
		}

		/// <summary>Raises the <see cref="DefaultLocationRequested"/> event.</summary>
		internal void RaiseDefaultLocationRequested(DockingWindowDefaultLocationEventArgs e)
		{
			e.RoutedEvent = DefaultLocationRequestedEvent;
			e.Source = this;
			RaiseEvent(e);
		}

		/// <summary>Called when the window becomes or stops being the active window.</summary>
		internal void SetIsActive(bool value)
		{
			SetCurrentValue(IsActiveProperty, value);
			if (value)
				LastActiveDateTime = DateTime.Now;
		}

		/// <inheritdoc/>
		protected override void OnGotFocus(GotFocusEventArgs e)
		{
			base.OnGotFocus(e);
			var dockSite = DockSite;
			if (dockSite != null && IsCurrentlyOpen && dockSite.ActiveWindow != this)
				dockSite.ActiveWindow = this;
		}

		/// <inheritdoc/>
		protected override void OnPointerPressed(PointerPressedEventArgs e)
		{
			base.OnPointerPressed(e);
			if (!IsActive && IsCurrentlyOpen)
				Activate(true);
		}

		IEnumerable<ITreeNode> ITreeNode.ChildNodes => Enumerable.Empty<ITreeNode>();

		#endregion
	}
}
