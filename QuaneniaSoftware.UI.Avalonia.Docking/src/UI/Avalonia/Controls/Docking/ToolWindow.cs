using System.Windows.Input;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Input;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Templates;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a tool window that docks at the sides of a <see cref="DockHost"/>, floats or auto-hides.
	/// </summary>
	public class ToolWindow : DockingWindow
	{
		private DelegateCommand<object> autoHideCommand;
		private DelegateCommand<object> dockCommand;
		private Size containerAutoHideSize = new Size(200, 200);

		#region Properties

		/// <summary>Identifies the <see cref="CanAutoHide"/> property.</summary>
		public static readonly StyledProperty<bool?> CanAutoHideProperty = AvaloniaProperty.Register<ToolWindow, bool?>(nameof(CanAutoHide));

		/// <summary>Identifies the <see cref="DefaultDockSide"/> property.</summary>
		public static readonly StyledProperty<Dock> DefaultDockSideProperty = AvaloniaProperty.Register<ToolWindow, Dock>(nameof(DefaultDockSide), Dock.Right);

		/// <summary>Identifies the <see cref="HasOptionsButton"/> property.</summary>
		public static readonly StyledProperty<bool?> HasOptionsButtonProperty = AvaloniaProperty.Register<ToolWindow, bool?>(nameof(HasOptionsButton));

		/// <summary>Identifies the <see cref="HasTitleBar"/> property.</summary>
		public static readonly StyledProperty<bool?> HasTitleBarProperty = AvaloniaProperty.Register<ToolWindow, bool?>(nameof(HasTitleBar));

		/// <summary>Identifies the <see cref="HasTitleBarResolved"/> property.</summary>
		public static readonly StyledProperty<bool> HasTitleBarResolvedProperty = AvaloniaProperty.Register<ToolWindow, bool>(nameof(HasTitleBarResolved), true);

		/// <summary>Identifies the <see cref="ToolWindowContainerTabContextContentTemplate"/> property.</summary>
		public static readonly StyledProperty<IDataTemplate> ToolWindowContainerTabContextContentTemplateProperty = AvaloniaProperty.Register<ToolWindow, IDataTemplate>(nameof(ToolWindowContainerTabContextContentTemplate));

		static ToolWindow()
		{
			HasTitleBarProperty.Changed.AddClassHandler<ToolWindow>((x, _) => x.SetValue(HasTitleBarResolvedProperty, x.HasTitleBar ?? true));
		}

		/// <summary>Initializes a new instance of the <see cref="ToolWindow"/> class.</summary>
		public ToolWindow()
		{
			StateCore = DockingWindowState.Docked;
		}

		/// <summary>Gets the command that auto-hides the window.</summary>
		public ICommand AutoHideCommand => autoHideCommand ??= new DelegateCommand<object>(_ => DockSite?.DockingManager.AutoHideWindow(this, null), _ => CanAutoHideResolved && StateCore != DockingWindowState.AutoHide);

		/// <summary>Gets or sets whether the window may auto-hide; <c>null</c> uses the default.</summary>
		public bool? CanAutoHide { get => GetValue(CanAutoHideProperty); set => SetValue(CanAutoHideProperty, value); }

		/// <summary>Gets the resolved value of <see cref="CanAutoHide"/>.</summary>
		public bool CanAutoHideResolved => CanAutoHide ?? true;

		/// <summary>Gets or sets the size of the window when it slides out from an auto-hide tab.</summary>
		public Size ContainerAutoHideSize { get => containerAutoHideSize; set => containerAutoHideSize = value; }

		/// <summary>Gets or sets the side at which the window docks by default.</summary>
		public Dock DefaultDockSide { get => GetValue(DefaultDockSideProperty); set => SetValue(DefaultDockSideProperty, value); }

		/// <summary>Gets the command that docks the window.</summary>
		public ICommand DockCommand => dockCommand ??= new DelegateCommand<object>(_ => DockSite?.DockingManager.SetToolWindowState(this, DockingWindowState.Docked, null), _ => CanDockResolved);

		/// <summary>Gets or sets whether the title bar shows an options button; <c>null</c> uses the default.</summary>
		public bool? HasOptionsButton { get => GetValue(HasOptionsButtonProperty); set => SetValue(HasOptionsButtonProperty, value); }

		/// <summary>Gets the resolved value of <see cref="HasOptionsButton"/>.</summary>
		public bool HasOptionsButtonResolved => HasOptionsButton ?? true;

		/// <summary>Gets or sets whether the container shows a title bar for this window; <c>null</c> uses the default.</summary>
		public bool? HasTitleBar { get => GetValue(HasTitleBarProperty); set => SetValue(HasTitleBarProperty, value); }

		/// <summary>Gets the resolved value of <see cref="HasTitleBar"/>.</summary>
		public bool HasTitleBarResolved => GetValue(HasTitleBarResolvedProperty);

		/// <summary>Gets the tool window container in which the window is open.</summary>
		public new ToolWindowContainer ParentContainer => base.ParentContainer as ToolWindowContainer;

		/// <summary>Gets or sets the template of the context content of the tab.</summary>
		public IDataTemplate ToolWindowContainerTabContextContentTemplate { get => GetValue(ToolWindowContainerTabContextContentTemplateProperty); set => SetValue(ToolWindowContainerTabContextContentTemplateProperty, value); }

		#endregion

		#region Methods

		/// <summary>Gets the size of the window when it slides out from an auto-hide tab.</summary>
		public Size GetContainerAutoHideSize() => ContainerAutoHideSize;

		/// <summary>Gets the side at which the window is docked or auto-hidden, if known.</summary>
		public Dock? GetCurrentSide()
		{
			var container = ParentContainer;
			if (container == null)
				return null;
			if (container.State == DockingWindowState.AutoHide)
				return container.AutoHideSide;
			return DockHost?.GetNearestSide(container);
		}

		/// <summary>Gets the side at which the window prefers to dock.</summary>
		internal Dock? GetPreferredDockSide() => GetCurrentSide() ?? DefaultDockSide;

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new ToolWindowAutomationPeer(this);

		#endregion
	}
}
