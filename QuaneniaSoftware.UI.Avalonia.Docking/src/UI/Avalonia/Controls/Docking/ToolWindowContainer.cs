using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Input;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Internal;
using QuaneniaSoftware.Properties.Docking;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Styling;
using TreeDock = Avalonia.Controls.Dock;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

/// <summary>
///   Represents a container for <see cref="ToolWindow"/>
///   instances.
/// </summary>
/// <remarks>
///   Inherits from <see cref="DockingWindowContainerBase"/>.
/// </remarks>
[TemplatePart(Name = "PART_OptionsButton", Type = typeof(Button))]
[TemplatePart(Name = "PART_TitleBar", Type = typeof(Control))]
[TemplatePart(Name = "PART_Icon", Type = typeof(Control))]
[PseudoClasses(":titlebar")]
public class ToolWindowContainer : DockingWindowContainerBase,
    IDockTabStripTarget,
    IDockGuideTarget,
    IDockTarget,
    IOrientedElement
{
    // Template Parts

    private bool isContextMenuOpening;
    private Button? partOptionsButton;
    private MenuFlyout? optionsButtonMenu;

    // State
    private InputElement? pointerListener;
    private Control? pseudoTitleBar;
    private Control? titleBarIconField;
    private ToolWindow? selectedToolWindow;
    private IPointer? pointerCaptureHost;
    private Point? pointerDownPoint;
    private PointerPressedEventArgs? pointerDownArgs;

    // Commands
    private DelegateCommand<object?>? autoHideCommand;
    private DelegateCommand<object?>? closeCommand;
    private DelegateCommand<object?>? dockCommand;
    private DelegateCommand<object?>? maximizeCommand;
    private DelegateCommand<object?>? minimizeCommand;
    private DelegateCommand<object?>? restoreCommand;
    private DelegateCommand<object?>? toggleAutoHideCommand;

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.CloseButtonContentTemplate">CloseButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> CloseButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            "CloseButtonContentTemplate");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.CloseKeyGesture">CloseKeyGesture</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<KeyGesture?> CloseKeyGestureProperty =
        AvaloniaProperty.Register<ToolWindowContainer, KeyGesture?>(
            "CloseKeyGesture",
            new KeyGesture(Key.Escape, KeyModifiers.Shift));

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.EmbeddedButtonTheme">EmbeddedButtonTheme</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<ControlTheme?> EmbeddedButtonThemeProperty =
        AvaloniaProperty.Register<ToolWindowContainer, ControlTheme?>(
            "EmbeddedButtonTheme");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasCloseButton">HasCloseButton</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> HasCloseButtonProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "HasCloseButton",
            defaultValue: true);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasTitleBarGripper">HasTitleBarGripper</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> HasTitleBarGripperProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "HasTitleBarGripper");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasTitleBarIcon">HasTitleBarIcon</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> HasTitleBarIconProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "HasTitleBarIcon");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasToggleAutoHideButton">HasToggleAutoHideButton</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> HasToggleAutoHideButtonProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "HasToggleAutoHideButton",
            defaultValue: true);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsCloseButtonVisible">IsCloseButtonVisible</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> IsCloseButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "IsCloseButtonVisible",
            defaultValue: true);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsMaximizeButtonVisible">IsMaximizeButtonVisible</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> IsMaximizeButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "IsMaximizeButtonVisible");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsMinimizeButtonVisible">IsMinimizeButtonVisible</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> IsMinimizeButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "IsMinimizeButtonVisible");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsOptionsButtonVisible">IsOptionsButtonVisible</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> IsOptionsButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "IsOptionsButtonVisible",
            defaultValue: true);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsRestoreButtonVisible">IsRestoreButtonVisible</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> IsRestoreButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "IsRestoreButtonVisible");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsToggleAutoHideButtonVisible">IsToggleAutoHideButtonVisible</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<bool> IsToggleAutoHideButtonVisibleProperty =
        AvaloniaProperty.Register<ToolWindowContainer, bool>(
            "IsToggleAutoHideButtonVisible",
            defaultValue: true);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.MaximizeButtonContentTemplate">MaximizeButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> MaximizeButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            "MaximizeButtonContentTemplate");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.MenuButtonContentTemplate">MenuButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> MenuButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            "MenuButtonContentTemplate");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.MinimizeButtonContentTemplate">MinimizeButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> MinimizeButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            "MinimizeButtonContentTemplate");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.OpenOptionsMenuKeyGesture">OpenOptionsMenuKeyGesture</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<KeyGesture?> OpenOptionsMenuKeyGestureProperty =
        AvaloniaProperty.Register<ToolWindowContainer, KeyGesture?>(
            "OpenOptionsMenuKeyGesture",
            new KeyGesture(Key.OemMinus, KeyModifiers.Alt));

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.PinButtonContentTemplate">PinButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> PinButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            "PinButtonContentTemplate");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.RestoreButtonContentTemplate">RestoreButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> RestoreButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            "RestoreButtonContentTemplate");

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.SelectedToolWindow">SelectedToolWindow</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly DirectProperty<ToolWindowContainer, ToolWindow?> SelectedToolWindowProperty =
        AvaloniaProperty.RegisterDirect<ToolWindowContainer, ToolWindow?>(
            nameof(SelectedToolWindow),
            owner => owner.SelectedToolWindow);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleBarMinHeight">TitleBarMinHeight</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<double> TitleBarMinHeightProperty =
        AvaloniaProperty.Register<ToolWindowContainer, double>(
            nameof(TitleBarMinHeight),
            22.0);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleBarContextContentAlignment">TitleBarContextContentAlignment</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<ContextContentAlignment> TitleBarContextContentAlignmentProperty =
        AvaloniaProperty.Register<ToolWindowContainer, ContextContentAlignment>(
            nameof(TitleBarContextContentAlignment),
            ContextContentAlignment.Far);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontFamily">TitleFontFamily</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<FontFamily> TitleFontFamilyProperty =
        AvaloniaProperty.Register<ToolWindowContainer, FontFamily>(
            nameof(TitleFontFamily),
            TextBlock.FontFamilyProperty.GetDefaultValue(typeof(ToolWindowContainer)));

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontSize">TitleFontSize</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<double> TitleFontSizeProperty =
        AvaloniaProperty.Register<ToolWindowContainer, double>(
            nameof(TitleFontSize),
            TextBlock.FontSizeProperty.GetDefaultValue(typeof(ToolWindowContainer)));

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontWeight">TitleFontWeight</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<FontWeight> TitleFontWeightProperty =
        AvaloniaProperty.Register<ToolWindowContainer, FontWeight>(
            nameof(TitleFontWeight),
            FontWeight.Normal);

    /// <summary>
    ///   Identifies the
    ///   <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.UnpinButtonContentTemplate">UnpinButtonContentTemplate</see>
    ///   property.
    ///   This field is read-only.
    /// </summary>
    public static readonly StyledProperty<IDataTemplate?> UnpinButtonContentTemplateProperty =
        AvaloniaProperty.Register<ToolWindowContainer, IDataTemplate?>(
            nameof(UnpinButtonContentTemplate));

    private readonly ToolWindowContainerTemplateSettings templateSettings;

    /// <summary>
    ///   Initializes static members of the <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer">ToolWindowContainer</see>
    ///   class.
    /// </summary>
    static ToolWindowContainer() {
        // Override styled properties
        CornerRadiusProperty.OverrideMetadata<ToolWindowContainer>(new StyledPropertyMetadata<CornerRadius>(
            coerce: CoerceCornerRadius));

        MarginProperty.OverrideMetadata<ToolWindowContainer>(new StyledPropertyMetadata<Thickness>(
            coerce: CoerceMargin));

        // Watch for changes
        HasCloseButtonProperty.Changed.AddClassHandler<ToolWindowContainer>((x, _) => x.UpdateTitleBarButtonVisibility());
        HasToggleAutoHideButtonProperty.Changed.AddClassHandler<ToolWindowContainer>((x, _) => x.UpdateTitleBarButtonVisibility());

        SelectedWindowProperty.Changed.AddClassHandler<ToolWindowContainer>((x, _) => x.OnSelectedWindowChanged());

        ToolWindow.HasTitleBarResolvedProperty.Changed.AddClassHandler<ToolWindow>((x, _) => x.ParentContainer?.UpdatePseudoClasses());
    }

    /// <summary>
    ///   Initializes a new instance of the
    ///   <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer">ToolWindowContainer</see> class.
    /// </summary>
    public ToolWindowContainer() {
        templateSettings = new ToolWindowContainerTemplateSettings(this);
    }

    /// <summary>
    ///   Auto-hides the tool windows hosted by this tool window container.
    /// </summary>
    /// <param name="side">
    ///   The side at which to auto-hide, or <c>null</c> to use the default side.
    /// </param>
    /// <param name="includeAll">
    ///   <c>true</c> to include all tool windows; otherwise, <c>false</c> to include only those that can auto-hide.
    /// </param>
    private void AutoHideWindows(TreeDock? side,
        bool includeAll) {
        var dockSite = DockSite;
        if (dockSite != null) {
            IEnumerable<ToolWindow> windowsToAutoHide = Windows.OfType<ToolWindow>();
            if (!includeAll)
                windowsToAutoHide = windowsToAutoHide.Where(item => item.CanAutoHideResolved);

            dockSite.DockingManager.AutoHideWindows(windowsToAutoHide, side);
        }
    }

    /// <summary>
    ///   Gets a value indicating whether auto-hide should apply to only the currently displayed tool window.
    /// </summary>
    /// <value>
    ///   <c>true</c> if auto-hide applies to only the currently displayed tool window; otherwise,
    ///   <c>false</c>.
    /// </value>
    private bool AutoHidePerContainer => DockSite?.AutoHidePerContainer ?? true;

    /// <summary>
    /// Gets the side at which the auto-hide should dock the content owned by this object.
    /// </summary>
    internal TreeDock? AutoHideSide => DockHost?.GetDockSideForAutoHide(this);

    /// <summary>
    /// Gets a value indicating whether all of the tool windows can be dragged.
    /// </summary>
    /// <value>
    /// <c>true</c> if all of the tool window can be dragged; otherwise, <c>false</c>.
    /// </value>
    private bool CanDragWindow => Windows.All(item => item == null || item.CanDragTabResolved);

    /// <summary>
    /// Provides a style coercion handler for the <see cref="P:Avalonia.Controls.Primitives.TemplatedControl.CornerRadius"/> property.
    /// </summary>
    private static CornerRadius CoerceCornerRadius(AvaloniaObject d, CornerRadius value) {
        var owner = d as ToolWindowContainer;
        if (owner != null) {
            if (owner.IsDisplayedAsFloatingWindow() && !value.IsZero())
                return new CornerRadius(0);
        }

        return value;
    }

    /// <summary>
    /// Provides a style coercion handler for the <see cref="P:Avalonia.Layout.Layoutable.Margin"/> property.
    /// </summary>
    private static Thickness CoerceMargin(AvaloniaObject d, Thickness value) {
        var owner = d as ToolWindowContainer;
        if (owner != null) {
            if (owner.IsDisplayedAsFloatingWindow() && owner.Windows.Count > 1)
                return new Thickness(0, 0, 0, 2);
        }

        return value;
    }

    /// <summary>
    /// Docks the windows represented by this item.
    /// </summary>
    /// <param name="includeAll">
    /// <c>true</c> to include all windows; otherwise, <c>false</c> to include only those that can dock.
    /// </param>
    private void DockWindows(bool includeAll) {
        var dockSite = DockSite;
        if (dockSite != null) {
            IEnumerable<DockingWindow> windowsToDock = Windows;
            if (!includeAll)
                windowsToDock = windowsToDock.Where(item => item.CanDockResolved);

            dockSite.DockingManager.DockWindows(windowsToDock, DockingWindowState.Docked, null);
        }
    }

    /// <summary>
    ///   Handles the start of dragging.
    /// </summary>
    /// <param name="offset">
    ///   The cursor offset within the window that started the operation.
    /// </param>
    /// <param name="pointerEventArgs">
    ///   The <see cref="T:Avalonia.Input.PointerEventArgs">PointerEventArgs</see> instance originating the
    ///   drag.
    /// </param>
    /// <param name="launchWindowPosition">
    ///   The <see cref="T:Avalonia.PixelPoint">PixelPoint</see> position of the visual root where dragging
    ///   starts, if asynchronous; otherwise, <c>null</c>.
    /// </param>
    private void DragStart(Vector offset, PointerPressedEventArgs? pointerEventArgs, PixelPoint? launchWindowPosition) {
        var dockHost = DockHost;
        if (dockHost != null && dockHost.IsFloatingWindowShown && !dockHost.HasInnerLayout) {
            dockHost.BeginFloatingWindowDrag(Vector.Zero, pointerEventArgs, launchWindowPosition);
            return;
        }

        var dockSite = DockSite;
        if (dockSite != null && CanDragWindow)
            dockSite.DockingManager.BeginDrag(this, offset, pointerEventArgs, launchWindowPosition);
    }

    private bool IsActiveDocument() {
        DockingWindow window = SelectedWindow;
        return window != null && DockingManager.IsDocumentWindow(window);
    }

    private Control? Icon {
        set {
            if (ReferenceEquals(titleBarIconField, value))
                return;

            if (titleBarIconField != null)
                titleBarIconField.PointerPressed -= TitleBarIcon_PointerPressed;

            titleBarIconField = value;

            if (titleBarIconField != null)
                titleBarIconField.PointerPressed += TitleBarIcon_PointerPressed;
        }
    }

    /// <summary>
    ///   Returns a value indicating whether the container is displayed as a floating window.
    /// </summary>
    /// <value>
    ///   <c>true</c> if the container is displayed as a floating window; otherwise, <c>false</c>.
    /// </value>
    private bool IsDisplayedAsFloatingWindow() {
        if (DockSite != null) {
            var dockHost = DockHost;
            if (dockHost != null && dockHost.IsFloatingWindowShown)
                return dockHost.LayoutKind == DockHostLayoutKind.Floating;
        }

        return false;
    }

    /// <summary>
    ///   Occurs when the window loses pointer lock.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The pointer lost args.</param>
    private void OnCaptureChanged(object? sender,
        PointerCaptureLostEventArgs e) {
        ClearPointerState(false);
    }

    /// <summary>
    ///   Occurs when a drag being initiated should be given a little space before declaring it as an actual drag.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The pointer args.</param>
    private void OnDragBufferedMove(object? sender,
        PointerEventArgs e) {
        if (pointerDownPoint != null && pointerDownArgs != null) {
            Vector offset = Vector.Zero;

            if (!IsDisplayedAsFloatingWindow()) {
                Control? titleBar = PseudoTitleBar;
                if (titleBar != null) {
                    offset = e.GetPosition(titleBar) - pointerDownPoint.Value;
                    if (Math.Abs(offset.X) <= 10 && Math.Abs(offset.Y) <= 10)
                        return;

                    if (FlowDirection == FlowDirection.RightToLeft)
                        offset = offset.WithX(-offset.X);
                }
            }

            PointerPressedEventArgs eventArgs = pointerDownArgs;
            ClearPointerState(false);
            DragStart(offset, eventArgs, null);
        }
    }

    /// <summary>
    ///   Occurs when the pointer is released during a buffered drag.
    /// </summary>
    private void OnDoneDragBufferedMove(object? sender,
        PointerReleasedEventArgs e) {
        ClearPointerState(true);
    }

    /// <summary>
    ///   Occurs when any mouse button is pressed on the title bar icon.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The instance containing the event data.</param>
    private void TitleBarIcon_PointerPressed(object? sender,
        PointerPressedEventArgs e) {
        if (!e.Handled) {
            if (e.GetCurrentPoint(sender as Visual).Properties.IsLeftButtonPressed && e.ClickCount == 2) {
                DockHost? dockHost = DockHost;
                if (dockHost != null && dockHost.IsFloatingWindowShown && dockHost.LayoutKind == DockHostLayoutKind.Floating) {
                    if (SelectedWindow?.CanCloseResolved == true)
                        e.Handled = Close();
                }
            }
        }
    }

    /// <summary>
    ///   Handles the opening of the options button menu.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The event data.</param>
    private void OnContextMenuOpening(object? sender,
        EventArgs e) {
        if (isContextMenuOpening)
            return;

        if (e is CancelEventArgs cancelEventArgs)
            cancelEventArgs.Cancel = true;

        DockSite? dockSite = DockSite;
        if (dockSite != null) {
            ToolWindow? selectedToolWindow = SelectedToolWindow;
            if (selectedToolWindow != null) {
                MenuFlyout? menu = dockSite.CreateToolWindowTabDefaultMenu(selectedToolWindow);

                var eventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) {
                    Menu = menu, Window = selectedToolWindow
                };
                dockSite.OnDockingMenu(eventArgs);
                if (!eventArgs.Cancel) {
                    menu = eventArgs.Menu;
                    if (menu != null && menu.Items.Any()) {
                        Button? optionsButton = PartOptionsButton;
                        if (optionsButton != null) {
                            OptionsButtonMenu = menu;

                            try {
                                isContextMenuOpening = true;
                                menu.ShowAt(optionsButton);
                            }
                            finally {
                                isContextMenuOpening = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Occurs when the selected window changes.
    /// </summary>
    private void OnSelectedWindowChanged() {
        SelectedToolWindow = SelectedWindow as ToolWindow;
        UpdatePseudoClasses();
    }

    /// <summary>
    ///   Handles presses to the title bar area but not on a child control.
    /// </summary>
    /// <param name="e">The pointer event args.</param>
    private void OnTitleBarPressed(PointerPressedEventArgs e) {
        if (!e.Handled) {
            DockHost? dockHost = DockHost;
            if (dockHost != null) {
                switch (dockHost.LayoutKind) {
                    case DockHostLayoutKind.Inner:
                    case DockHostLayoutKind.DocumentHostWindow:
                        OnTitleBarClick();
                        break;

                    case DockHostLayoutKind.Floating: {
                        if (dockHost.IsFloatingWindowShown) {
                            switch (dockHost.DockSite?.FloatingToolWindowContainerTitleBarDoubleClickMode) {
                                case FloatingWindowTitleBarDoubleClickMode.ToggleMaximized:
                                    dockHost.DockState = IsRestoreButtonVisible
                                        ? WindowState.Normal
                                        : WindowState.Maximized;
                                    break;

                                case FloatingWindowTitleBarDoubleClickMode.Dock:
                                    if (DockCommand.CanExecute(null)) {
                                        DockCommand.Execute(null);
                                        // The floating window hides with the button down, so no release frees the capture of this press
                                        e.Pointer.Capture(null);
                                    }
                                    break;
                            }
                        }

                        break;
                    }
                }
            }

            e.Handled = true;
        }
    }

    /// <summary>
    ///   Pops up the context menu.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "e")]
    internal bool TryPopupContextMenu() {
        DockSite? dockSite = DockSite;
        if (dockSite != null) {
            ToolWindow? selectedToolWindow = SelectedToolWindow;
            if (selectedToolWindow != null) {
                MenuFlyout? menu = dockSite.CreateToolWindowTabDefaultMenu(selectedToolWindow);

                var eventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) {
                    Menu = menu, Window = selectedToolWindow
                };
                dockSite.OnDockingMenu(eventArgs);
                menu = eventArgs.Menu;

                if (!eventArgs.Cancel && menu != null && menu.Items.Any()) {
                    menu.Placement = PlacementMode.Pointer;
                    menu.ShowAt(this);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    ///   Gets or sets the options button part.
    /// </summary>
    /// <value>The options button part.</value>
    private Button? PartOptionsButton {
        get => partOptionsButton;
        set {
            partOptionsButton = value;
            if (partOptionsButton != null)
                partOptionsButton.Flyout = MenuFactory.Current.CreateMenuFlyout(new MenuFactoryCreateMenuFlyoutOptions { MenuItems = Enumerable.Repeat(MenuFactory.Current.CreateMenuItem(new MenuFactoryCreateMenuItemOptions { Name = "TEMPORARY" }), 1) });

            OptionsButtonMenu = partOptionsButton?.Flyout as MenuFlyout;
        }
    }

    /// <summary>
    ///   Sets the options button menu.
    /// </summary>
    /// <value>The options button menu.</value>
    private MenuFlyout? OptionsButtonMenu {
        set {
            if (optionsButtonMenu != null)
                optionsButtonMenu.Opening -= OnContextMenuOpening;

            optionsButtonMenu = value;

            if (optionsButtonMenu != null)
                optionsButtonMenu.Opening += OnContextMenuOpening;

            if (PartOptionsButton is Button partOptionsButton && partOptionsButton.Flyout != optionsButtonMenu)
                partOptionsButton.Flyout = optionsButtonMenu;
        }
    }

    /// <summary>
    ///   Handles mouse down over the title bar.
    /// </summary>
    /// <param name="e">The pointer event args.</param>
    private void OnTitleBarPreviewMouseDown(PointerPressedEventArgs e) {
        if (pseudoTitleBar != null) {
            pointerDownArgs = e;
            pointerDownPoint = e.GetPosition(pseudoTitleBar);
            pointerCaptureHost = e.Pointer;

            // To ensure the moves get captured, position the capturing across the entire surface
            pointerListener = (InputElement?)TopLevel.GetTopLevel(this) ?? this;

            if (pointerListener != null) {
                pointerListener.PointerCaptureLost += OnCaptureChanged;
                pointerListener.PointerMoved += OnDragBufferedMove;
                pointerListener.PointerReleased += OnDoneDragBufferedMove;
            }

            pointerCaptureHost.Capture(pointerListener);
        }
    }

    /// <summary>
    ///   Clears the pointer state.
    /// </summary>
    private void ClearPointerState(bool setPointerCapture) {
        if (pointerListener != null) {
            pointerListener.PointerCaptureLost -= OnCaptureChanged;
            pointerListener.PointerMoved -= OnDragBufferedMove;
            pointerListener.PointerReleased -= OnDoneDragBufferedMove;
        }

        pointerListener = null;

        pointerDownArgs = null;
        if (pointerDownPoint.HasValue) {
            pointerDownPoint = null;

            if (setPointerCapture) {
                if (pointerCaptureHost != null) {
                    pointerCaptureHost.Capture(null);
                    pointerCaptureHost = null;
                }
            }
        }
    }

    /// <summary>
    /// Gets a value that indicates whether the pointer coordinates provided are over the tab strip.
    /// </summary>
    /// <param name="location">The location of a pointer relative to the object.</param>
    /// <returns><c>true</c> if the location is over the tab strip; otherwise, false.</returns>
    bool IDockTabStripTarget.IsOverTabStrip(Point location) {
        return IsPointOverTabStrip(location);
    }

    /// <summary>
    /// Gets a value that indicates whether the pointer coordinates provided are over the title bar.
    /// </summary>
    /// <param name="location">The location of a pointer relative to the object.</param>
    /// <returns><c>true</c> if the location is over the title bar area; otherwise, false.</returns>
    bool IDockTabStripTarget.IsOverTitleBar(Point location) {
        Control? titleBar = PseudoTitleBar;
        if (titleBar != null) {
            Matrix? rootTransform = titleBar.TransformToVisual(this);
            Point titleBarUpperLeftCorner = rootTransform.HasValue ? rootTransform.Value.Transform(default) : default;
            var titleBarBounds = new Rect(titleBarUpperLeftCorner, titleBar.Bounds.Size);
            return titleBarBounds.Contains(location);
        }

        return false;
    }

    /// <summary>
    /// Gets the current size of the tab panel.
    /// </summary>
    Size IDockTabStripTarget.TabPanelSize => GetTabPanelSize();

    internal Size GetWindowAutoHideSize() {
        return SelectedToolWindow?.ContainerAutoHideSize ?? default;
    }

    /// <summary>
    /// Sets the window auto-hide size.
    /// </summary>
    /// <param name="size">The size.</param>
    internal void SetWindowAutoHideSize(Size size) {
        ToolWindow? selectedToolWindow = SelectedToolWindow;
        if (selectedToolWindow != null)
            selectedToolWindow.ContainerAutoHideSize = size;
    }

    /// <summary>
    ///   Gets or sets the selected tool window.
    /// </summary>
    /// <value>The selected tool window.</value>
    public ToolWindow? SelectedToolWindow {
        get => selectedToolWindow;
        private set => SetAndRaise(SelectedToolWindowProperty, ref selectedToolWindow, value);
    }

    /// <summary>
    ///   Executes the auto hide command.
    /// </summary>
    /// <param name="_">The command parameter.</param>
    private void OnAutoHide(object? _) {
        if (State != DockingWindowState.AutoHide && !AutoHidePerContainer) {
            ICommand? cmd = SelectedToolWindow?.AutoHideCommand;

            if (cmd != null && cmd.CanExecute(_)) {
                cmd.Execute(_);
                return;
            }
        }

        AutoHideWindows(null, false);
    }

    /// <summary>
    ///   Occurs when the container state is updated.
    /// </summary>
    protected override void UpdateDockingWindowStates() {
        DockingWindowState newState = State;
        foreach (DockingWindow? window in Windows) {
            if (window != null && window.StateCore != newState)
                window.StateCore = newState;
        }
    }

    /// <summary>
    ///   Determines whether the auto hide command can execute.
    /// </summary>
    /// <param name="_">The parameter.</param>
    /// <returns><c>true</c> if the auto hide command can execute; otherwise, <c>false</c>.</returns>
    private bool CanAutoHide(object? _) {
        if (State == DockingWindowState.Docked) {
            DockHost? dockHost = DockHost;
            if (dockHost != null && dockHost.IsFloatingWindowShown) {
                DockHostLayoutKind dockHostType = dockHost.LayoutKind;
                if (dockHostType <= DockHostLayoutKind.Inner)
                    return false;
            }

            return SelectedToolWindow?.CanAutoHideResolved == true;
        }

        return false;
    }

    /// <summary>
    ///   Executes the close command.
    /// </summary>
    /// <param name="_">The parameter.</param>
    private void OnClose(object? _) {
        Close();
    }

    /// <summary>
    ///   Determines whether the close command can execute.
    /// </summary>
    /// <param name="_">The parameter.</param>
    /// <returns><c>true</c> if the close command can execute; otherwise, <c>false</c>.</returns>
    private bool CanClose(object? _) {
        return SelectedWindow?.CanCloseResolved == true;
    }

    /// <summary>
    ///   Closes the window represented by this item.
    /// </summary>
    public bool Close() {
        DockSite? dockSite = DockSite;
        if (dockSite != null) {
            DockManager docker = dockSite.DockingManager;
            if (dockSite.ClosePerContainer)
                return docker.Close(Windows, CloseReason.Undefined, false, true);

            return docker.Close(SelectedWindow, CloseReason.Undefined, false, true);
        }

        return false;
    }

    /// <summary>
    ///   Executes the dock command.
    /// </summary>
    /// <param name="_">The command parameter.</param>
    private void OnDock(object? _) {
        if (State == DockingWindowState.AutoHide && !AutoHidePerContainer) {
            ICommand? cmd = SelectedToolWindow?.DockCommand;

            if (cmd != null && cmd.CanExecute(_)) {
                cmd.Execute(_);
                return;
            }
        }

        DockWindows(false);
    }

    /// <summary>
    ///   Determines whether the dock command can execute.
    /// </summary>
    /// <param name="_">The parameter.</param>
    /// <returns><c>true</c> if the dock command can execute; otherwise, <c>false</c>.</returns>
    private bool CanDock(object? _) {
        if (SelectedToolWindow?.CanDockResolved == true) {
            if (State == DockingWindowState.Docked) {
                DockHost? dockHost = DockHost;
                if (dockHost?.IsFloatingWindowShown == true) {
                    DockHostLayoutKind dockHostType = dockHost.LayoutKind;
                    if (dockHostType is DockHostLayoutKind.Floating or DockHostLayoutKind.Inner)
                        return true;
                }
            }
            else
                return true;
        }

        return false;
    }

    /// <summary>
    ///   Executes the maximize command.
    /// </summary>
    /// <param name="_">The command parameter.</param>
    private void OnMaximize(object? _) {
        DockHost? dockHost = DockHost;
        if (dockHost != null)
            dockHost.DockState = WindowState.Maximized;
    }

    /// <summary>
    ///   Executes the minimize command.
    /// </summary>
    /// <param name="_">The command parameter.</param>
    private void OnMinimize(object? _) {
        DockHost? dockHost = DockHost;
        if (dockHost != null)
            dockHost.DockState = WindowState.Minimized;
    }

    /// <summary>
    ///   Executes the restore command.
    /// </summary>
    /// <param name="_">The command parameter.</param>
    private void OnRestore(object? _) {
        DockHost? dockHost = DockHost;
        if (dockHost != null)
            dockHost.DockState = WindowState.Normal;
    }

    /// <summary>
    ///   Executes the toggle auto hide command.
    /// </summary>
    /// <param name="_">The parameter.</param>
    private void ToggleAutoHide(object? _) {
        GetToggleActionCommand().Execute(_);
    }

    /// <summary>
    ///   Determines whether toggling auto hide is allowed.
    /// </summary>
    /// <param name="_">The parameter.</param>
    /// <returns>
    ///   <c>true</c> if toggling auto hide is allowed; otherwise, <c>false</c>.
    /// </returns>
    private bool CanToggleAutoHide(object? _) {
        return GetToggleActionCommand().CanExecute(_);
    }

    /// <summary>
    ///   Updates commands.
    /// </summary>
    protected override void UpdateCommands() {
        autoHideCommand?.RaiseCanExecuteChanged();
        closeCommand?.RaiseCanExecuteChanged();
        dockCommand?.RaiseCanExecuteChanged();
        toggleAutoHideCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Updates the IsTabStripVisible property.
    /// </summary>
    protected override void UpdateIsTabStripVisible() {
        IsTabStripVisible = State == DockingWindowState.Docked && (SingleTabLayoutBehavior == SingleTabLayoutBehavior.Show || Windows.Count > 1);
    }

    /// <summary>
    /// Updates the visibility of the title bar buttons.
    /// </summary>
    protected override void UpdateTitleBarButtonVisibility() {
        ToolWindow? selectedToolWindow = SelectedToolWindow;
        if (selectedToolWindow != null) {
            IsCloseButtonVisible = HasCloseButton && selectedToolWindow.CanCloseResolved;
            IsOptionsButtonVisible = selectedToolWindow.HasOptionsButtonResolved;
            IsToggleAutoHideButtonVisible = HasToggleAutoHideButton && ToggleAutoHideCommand.CanExecute(null);
        }
        else {
            IsCloseButtonVisible = false;
            IsOptionsButtonVisible = false;
            IsToggleAutoHideButtonVisible = false;
        }

        DockSite? dockSite = DockSite;
        if (dockSite != null && dockSite.IsExiting == false) {
            DockHost? dockHost = DockHost;
            if (dockHost != null && IsDisplayedAsFloatingWindow()) {
                WindowState dockState = dockHost.DockState;
                IsMinimizeButtonVisible = (dockState != WindowState.Minimized) && dockSite.FloatingToolWindowContainersHaveMinimizeButtons;
                IsRestoreButtonVisible = (dockState != WindowState.Normal);
                IsMaximizeButtonVisible = (dockState != WindowState.Maximized) && dockSite.FloatingToolWindowContainersHaveMaximizeButtons;
            }
            else {
                IsMinimizeButtonVisible = false;
                IsRestoreButtonVisible = false;
                IsMaximizeButtonVisible = false;
            }
        }
        else {
            IsMinimizeButtonVisible = false;
            IsRestoreButtonVisible = false;
            IsMaximizeButtonVisible = false;
        }

        // Update styling
        CoerceValue(CornerRadiusProperty);
        CoerceValue(MarginProperty);
    }

    /// <summary>
    /// When overridden, validates the type of a child window for this container.
    /// </summary>
    /// <param name="window">The window.</param>
    protected override void ValidateChildType(DockingWindow window) {
        if (!(window is ToolWindow))
            throw new ArgumentException($"The '{window}' instance type must be or inherit {nameof(ToolWindow)}.");
    }

    /// <summary>
    ///   Gets the windows hosted by this tool window container.
    /// </summary>
    /// <value>The windows.</value>
    [Content]
    public System.Collections.ObjectModel.ObservableCollection<DockingWindow> Windows => WindowsCore;

    /// <summary>
    /// Gets the state of the windows docked at the specified side.
    /// </summary>
    /// <param name="side">The side.</param>
    /// <returns>The state of this container.</returns>
    DockingWindowState IDockTarget.GetState(TreeDock? side) {
        return State;
    }

    /// <summary>
    /// Gets a value indicating whether this drop target has dock guides.
    /// </summary>
    /// <value><c>true</c> if the drop target has dock guides; otherwise, <c>false</c>.</value>
    bool IDockGuideTarget.HasDockGuides => true;

    /// <summary>
    /// Gets a value indicating whether this instance requires reverse order insertion when dealing with {Binding} sources.
    /// </summary>
    bool IDockGuideTarget.RequiresReverseOrderInsertion => false;

    /// <summary>
    /// Gets a value indicating whether a drop target supports being attached to.
    /// </summary>
    /// <param name="draggedDockHost">The <see cref="DockHost"/>
    /// instance being dragged.</param>
    /// <returns>
    /// <c>true</c> if the drop target supports being attached to; otherwise, <c>false</c>.
    /// </returns>
    bool IDockGuideTarget.SupportsAttach(DockHost draggedDockHost) {
        if (draggedDockHost != null) {
            DockHostLayoutKind dockHostType = draggedDockHost.LayoutKind;
            return (dockHostType is DockHostLayoutKind.Floating or DockHostLayoutKind.Inner) && Windows.All(item => item.CanAttachResolved);
        }

        return false;
    }

    /// <summary>
    /// Gets a value indicating whether a drop target supports docking to sides inside the drop target.
    /// </summary>
    /// <param name="draggedDockHost">The <see cref="DockHost"/>
    /// instance being dragged.</param>
    /// <returns>
    /// <c>true</c> if the drop target supports docking to sides inside the drop target; otherwise, <c>false</c>.
    /// </returns>
    bool IDockGuideTarget.SupportsInnerSideDock(DockHost draggedDockHost) {
        if (draggedDockHost != null && !draggedDockHost.HasSingleWindow) {
            DockHostLayoutKind dockHostType = draggedDockHost.LayoutKind;
            return dockHostType is DockHostLayoutKind.Floating or DockHostLayoutKind.Inner;
        }

        return false;
    }

    /// <summary>
    /// Gets a value indicating whether a drop target supports docking to sides outside the drop target.
    /// </summary>
    /// <param name="draggedDockHost">The <see cref="DockHost"/>
    /// instance being dragged.</param>
    /// <returns>
    /// <c>true</c> if the drop target supports docking to sides outside the drop target; otherwise, <c>false</c>.
    /// </returns>
    bool IDockGuideTarget.SupportsOuterSideDock(DockHost draggedDockHost) {
        return false;
    }

    /// <summary>
    ///   Gets the toggle action command.
    /// </summary>
    /// <returns>The toggle action command.</returns>
    private ICommand GetToggleActionCommand() {
        if (State != DockingWindowState.AutoHide)
            return AutoHideCommand;

        return DockCommand;
    }

    /// <summary>
    ///   Gets or sets the title bar part.
    /// </summary>
    /// <value>The title bar part.</value>
    private Control? PseudoTitleBar {
        get => pseudoTitleBar;
        set => pseudoTitleBar = value;
    }

    /// <summary>
    ///   Updates the pseudo classes.
    /// </summary>
    internal override void UpdatePseudoClasses() {
        base.UpdatePseudoClasses();

        PseudoClasses.Set(":titlebar", SelectedToolWindow?.HasTitleBarResolved ?? false);
    }


    /// <summary>
    /// Gets the command that auto-hides the tool windows.
    /// </summary>
    /// <value>The auto-hide command.</value>
    public System.Windows.Input.ICommand AutoHideCommand =>
        autoHideCommand ??= new DelegateCommand<object?>(OnAutoHide, CanAutoHide);

    /// <summary>
    /// Gets the command that closes the tool windows.
    /// </summary>
    /// <value>The close command.</value>
    public System.Windows.Input.ICommand CloseCommand =>
        closeCommand ??= new DelegateCommand<object?>(OnClose, CanClose);

    /// <summary>
    /// Gets or sets the template to use for drawing the close button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? CloseButtonContentTemplate {
        get => GetValue(CloseButtonContentTemplateProperty);
        set => SetValue(CloseButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.CloseKeyGesture">CloseKeyGesture</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.CloseKeyGesture">CloseKeyGesture</see>.</value>
    public KeyGesture? CloseKeyGesture {
        get => GetValue(CloseKeyGestureProperty);
        set => SetValue(CloseKeyGestureProperty, value);
    }

    /// <summary>
    /// Gets the command that docks the tool windows.
    /// </summary>
    /// <value>The dock command.</value>
    public System.Windows.Input.ICommand DockCommand =>
        dockCommand ??= new DelegateCommand<object?>(OnDock, CanDock);

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.EmbeddedButtonTheme">EmbeddedButtonTheme</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.EmbeddedButtonTheme">EmbeddedButtonTheme</see>.</value>
    public ControlTheme? EmbeddedButtonTheme {
        get => GetValue(EmbeddedButtonThemeProperty);
        set => SetValue(EmbeddedButtonThemeProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasCloseButton">HasCloseButton</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasCloseButton">HasCloseButton</see>.</value>
    public bool HasCloseButton {
        get => GetValue(HasCloseButtonProperty);
        set => SetValue(HasCloseButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasTitleBarGripper">HasTitleBarGripper</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasTitleBarGripper">HasTitleBarGripper</see>.</value>
    public bool HasTitleBarGripper {
        get => GetValue(HasTitleBarGripperProperty);
        set => SetValue(HasTitleBarGripperProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasTitleBarIcon">HasTitleBarIcon</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasTitleBarIcon">HasTitleBarIcon</see>.</value>
    public bool HasTitleBarIcon {
        get => GetValue(HasTitleBarIconProperty);
        set => SetValue(HasTitleBarIconProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasToggleAutoHideButton">HasToggleAutoHideButton</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.HasToggleAutoHideButton">HasToggleAutoHideButton</see>.</value>
    public bool HasToggleAutoHideButton {
        get => GetValue(HasToggleAutoHideButtonProperty);
        set => SetValue(HasToggleAutoHideButtonProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsCloseButtonVisible">IsCloseButtonVisible</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsCloseButtonVisible">IsCloseButtonVisible</see>.</value>
    public bool IsCloseButtonVisible {
        get => GetValue(IsCloseButtonVisibleProperty);
        private set => SetValue(IsCloseButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsMaximizeButtonVisible">IsMaximizeButtonVisible</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsMaximizeButtonVisible">IsMaximizeButtonVisible</see>.</value>
    public bool IsMaximizeButtonVisible {
        get => GetValue(IsMaximizeButtonVisibleProperty);
        private set => SetValue(IsMaximizeButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsMinimizeButtonVisible">IsMinimizeButtonVisible</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsMinimizeButtonVisible">IsMinimizeButtonVisible</see>.</value>
    public bool IsMinimizeButtonVisible {
        get => GetValue(IsMinimizeButtonVisibleProperty);
        private set => SetValue(IsMinimizeButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsOptionsButtonVisible">IsOptionsButtonVisible</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsOptionsButtonVisible">IsOptionsButtonVisible</see>.</value>
    public bool IsOptionsButtonVisible {
        get => GetValue(IsOptionsButtonVisibleProperty);
        private set => SetValue(IsOptionsButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsRestoreButtonVisible">IsRestoreButtonVisible</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsRestoreButtonVisible">IsRestoreButtonVisible</see>.</value>
    public bool IsRestoreButtonVisible {
        get => GetValue(IsRestoreButtonVisibleProperty);
        private set => SetValue(IsRestoreButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsToggleAutoHideButtonVisible">IsToggleAutoHideButtonVisible</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.IsToggleAutoHideButtonVisible">IsToggleAutoHideButtonVisible</see>.</value>
    public bool IsToggleAutoHideButtonVisible {
        get => GetValue(IsToggleAutoHideButtonVisibleProperty);
        private set => SetValue(IsToggleAutoHideButtonVisibleProperty, value);
    }

    /// <summary>
    /// Gets or sets the template to use for drawing the maximize button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? MaximizeButtonContentTemplate {
        get => GetValue(MaximizeButtonContentTemplateProperty);
        set => SetValue(MaximizeButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Gets the command that maximizes the floating window.
    /// </summary>
    /// <value>The maximize command.</value>
    public System.Windows.Input.ICommand MaximizeCommand =>
        maximizeCommand ??= new DelegateCommand<object?>(OnMaximize);

    /// <summary>
    /// Gets or sets the template to use for drawing the menu button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? MenuButtonContentTemplate {
        get => GetValue(MenuButtonContentTemplateProperty);
        set => SetValue(MenuButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Gets or sets the template to use for drawing the minimize button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? MinimizeButtonContentTemplate {
        get => GetValue(MinimizeButtonContentTemplateProperty);
        set => SetValue(MinimizeButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Gets the command that minimizes the floating window.
    /// </summary>
    /// <value>The minimize command.</value>
    public System.Windows.Input.ICommand MinimizeCommand =>
        minimizeCommand ??= new DelegateCommand<object?>(OnMinimize);

    /// <summary>
    ///   Called when after the control's template is applied.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);

        PseudoTitleBar = e.NameScope.Find<Control>("PART_TitleBar");
        PartOptionsButton = e.NameScope.Find<Button>("PART_OptionsButton");
        Icon = e.NameScope.Find<Control>("PART_Icon");

        UpdateTitleBarButtonVisibility();
    }

    /// <summary>
    /// Gets an <see cref="AutomationPeer"></see>
    /// for this control.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() {
        return new ToolWindowContainerAutomationPeer(this);
    }

    /// <summary>
    ///   Occurs when the dock site is changed.
    /// </summary>
    /// <param name="oldDockSite">The old value.</param>
    /// <param name="newDockSite">The new value.</param>
    protected override void OnDockSiteChanged(DockSite? oldDockSite,
        DockSite? newDockSite) {
        base.OnDockSiteChanged(oldDockSite, newDockSite);

        if (newDockSite != null) {
            // Bind to the DockSite
            this.BindToProperty(CanTabsCloseOnMiddleClickProperty, newDockSite, DockSite.CanToolWindowsCloseOnMiddleClickProperty, BindingMode.OneWay);
            this.BindToProperty(HasCloseButtonProperty, newDockSite, DockSite.ToolWindowsHaveCloseButtonsProperty, BindingMode.OneWay);
            this.BindToProperty(HasTabIconsProperty, newDockSite, DockSite.ToolWindowsHaveTabIconsProperty, BindingMode.OneWay);
            this.BindToProperty(HasTitleBarIconProperty, newDockSite, DockSite.ToolWindowsHaveTitleBarIconsProperty, BindingMode.OneWay);
            this.BindToProperty(HasToggleAutoHideButtonProperty, newDockSite, DockSite.ToolWindowsHaveToggleAutoHideButtonsProperty, BindingMode.OneWay);
            this.BindToProperty(SingleTabLayoutBehaviorProperty, newDockSite, DockSite.ToolWindowsSingleTabLayoutBehaviorProperty, BindingMode.OneWay);
            this.BindToProperty(TabItemContainerThemeProperty, newDockSite, DockSite.ToolWindowTabItemContainerThemeProperty, BindingMode.OneWay);
            this.BindToProperty(TabOverflowBehaviorProperty, newDockSite, DockSite.ToolWindowsTabOverflowBehaviorProperty, BindingMode.OneWay);
            this.BindToProperty(TabStripPlacementProperty, newDockSite, DockSite.ToolWindowsTabStripPlacementProperty, BindingMode.OneWay);
            this.BindToProperty(TitleBarContextContentAlignmentProperty, newDockSite, DockSite.ToolWindowsTitleBarContextContentAlignmentProperty, BindingMode.OneWay);

            foreach (DockingWindow? window in Windows.ToArray()) {
                if (window != null)
                    window.DockSite = newDockSite;
            }
        }
        else {
            // Remove DockSite values
            ClearValue(CanTabsCloseOnMiddleClickProperty);
            ClearValue(HasCloseButtonProperty);
            ClearValue(HasTabIconsProperty);
            ClearValue(HasTitleBarIconProperty);
            ClearValue(HasToggleAutoHideButtonProperty);
            ClearValue(SingleTabLayoutBehaviorProperty);
            ClearValue(TabItemContainerThemeProperty);
            ClearValue(TabOverflowBehaviorProperty);
            ClearValue(TabStripPlacementProperty);
            ClearValue(TitleBarContextContentAlignmentProperty);
        }
    }

    /// <summary>
    ///   Called when a key is pressed while this control has focus.
    /// </summary>
    /// <param name="e">The event data.</param>
    protected override void OnKeyDown(KeyEventArgs e) {
        base.OnKeyDown(e);
        if (!e.Handled) {
            if (OpenOptionsMenuKeyGesture?.Matches(e) == true) {
                if (IsOptionsButtonVisible) {
                    e.Handled = true;
                    OpenOptionsMenu();
                }
            }
            else if ((CloseKeyGesture?.Matches(e) == true) && CloseCommand.CanExecute(null)) {
                e.Handled = true;
                CloseCommand.Execute(null);
            }
        }
    }

    /// <summary>
    ///   Called when a pointer is pressed over this control.
    /// </summary>
    /// <param name="e">The event data that describes the conditions under which the event occurred.</param>
    protected override void OnPointerPressed(PointerPressedEventArgs e) {
        ClearPointerState(false);

        if (!e.Handled) {
            Boolean isOverTitleBar;
            Control? titleBar = PseudoTitleBar;
            isOverTitleBar = titleBar != null && e.IsPointerOver(titleBar);

            Boolean isLeftButtonPressed = e.GetCurrentPoint(this).Properties.IsLeftButtonPressed;

            if (isOverTitleBar && e.ClickCount.IsEven() && isLeftButtonPressed)
                OnTitleBarPressed(e);
            else if (e.ClickCount == 1) {
                if (!IsActive | isOverTitleBar && !IsActiveDocument())
                    SelectedWindow?.Activate(true);

                if (isOverTitleBar && isLeftButtonPressed)
                    OnTitleBarPreviewMouseDown(e);
            }
        }

        base.OnPointerPressed(e);
    }

    /// <summary>
    /// Called when before the pointer button released event occurs.
    /// </summary>
    /// <param name="e">The event args.</param>
    protected override void OnPointerReleased(PointerReleasedEventArgs e) {
        base.OnPointerReleased(e);

        if (!e.Handled && e.InitialPressMouseButton == MouseButton.Right) {
            Control? titleBar = PseudoTitleBar;
            if (titleBar != null) {
                if (e.IsPointerOver(titleBar))
                    e.Handled = TryPopupContextMenu();
            }
        }
    }

    /// <summary>
    /// Handles the opening of the tab control's menu.
    /// </summary>
    /// <param name="e">The event args.</param>
    protected override void OnTabControlMenuOpening(AdvancedTabControlMenuEventArgs e) {
        DockSite? dockSite = DockSite;
        if (dockSite != null) {
            ToolWindow? toolWindow = ((ContentControl?)e.TabItem)?.Content as ToolWindow ?? SelectedToolWindow;
            if (toolWindow != null) {
                DockingMenuEventArgs eventArgs;
                if (e.TabItem == null) {
                    eventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerOverflowMenu) {
                        Menu = e.Menu, Window = toolWindow
                    };
                }
                else {
                    MenuFlyout? menu = dockSite.CreateToolWindowTabDefaultMenu(toolWindow);
                    eventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) {
                        Menu = menu, Window = toolWindow
                    };
                }

                dockSite.OnDockingMenu(eventArgs);
                e.Menu = eventArgs.Cancel ? null : eventArgs.Menu;
            }
        }
    }

    /// <summary>
    /// Called when the windows collection changes.
    /// </summary>
    /// <param name="e">The event args.</param>
    protected override void OnWindowsChanged(NotifyCollectionChangedEventArgs e) {
        base.OnWindowsChanged(e);
        CoerceValue(MarginProperty);
    }

    /// <summary>
    /// Opens the options menu.
    /// </summary>
    public void OpenOptionsMenu() {
        OpenOptionsMenu(null);
    }

    /// <summary>
    /// Opens the options menu.
    /// </summary>
    /// <param name="placementTarget">The control to use for placement of the options menu. If <c>null</c>, either the options button or the title bar is used.</param>
    public void OpenOptionsMenu(Control? placementTarget) {
        DockSite? dockSite = DockSite;
        if (dockSite != null) {
            ToolWindow? toolWindow = SelectedToolWindow;
            if (toolWindow != null) {
                MenuFlyout? menu = dockSite.CreateToolWindowTabDefaultMenu(toolWindow);

                var eventArgs = new DockingMenuEventArgs(DockingMenuKind.ToolWindowContainerTabContextMenu) {
                    Menu = menu, Window = toolWindow
                };
                dockSite.OnDockingMenu(eventArgs);
                menu = eventArgs.Menu;

                if (!eventArgs.Cancel && menu != null && menu.Items.Any()) {
                    placementTarget ??= PartOptionsButton ?? PseudoTitleBar;

                    menu.Placement = (placementTarget != null) ? PlacementMode.Bottom : PlacementMode.Pointer;
                    menu.ShowAt(placementTarget ?? this);
                }
            }
        }
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.OpenOptionsMenuKeyGesture">OpenOptionsMenuKeyGesture</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.OpenOptionsMenuKeyGesture">OpenOptionsMenuKeyGesture</see>.</value>
    public KeyGesture? OpenOptionsMenuKeyGesture {
        get => GetValue(OpenOptionsMenuKeyGestureProperty);
        set => SetValue(OpenOptionsMenuKeyGestureProperty, value);
    }

    /// <summary>
    /// Gets or sets the template to use for drawing the pin button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? PinButtonContentTemplate {
        get => GetValue(PinButtonContentTemplateProperty);
        set => SetValue(PinButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Gets or sets the template to use for drawing the restore button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? RestoreButtonContentTemplate {
        get => GetValue(RestoreButtonContentTemplateProperty);
        set => SetValue(RestoreButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Gets the command that restores the floating window.
    /// </summary>
    /// <value>The restore command.</value>
    public System.Windows.Input.ICommand RestoreCommand =>
        restoreCommand ??= new DelegateCommand<object?>(OnRestore);

    /// <summary>
    /// Gets the template settings.
    /// </summary>
    /// <value>The template settings.</value>
    public ToolWindowContainerTemplateSettings TemplateSettings => templateSettings;

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleBarMinHeight">TitleBarMinHeight</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleBarMinHeight">TitleBarMinHeight</see>.</value>
    public double TitleBarMinHeight {
        get => GetValue(TitleBarMinHeightProperty);
        set => SetValue(TitleBarMinHeightProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleBarContextContentAlignment">TitleBarContextContentAlignment</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleBarContextContentAlignment">TitleBarContextContentAlignment</see>.</value>
    public ContextContentAlignment TitleBarContextContentAlignment {
        get => GetValue(TitleBarContextContentAlignmentProperty);
        set => SetValue(TitleBarContextContentAlignmentProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontFamily">TitleFontFamily</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontFamily">TitleFontFamily</see>.</value>
    public FontFamily TitleFontFamily {
        get => GetValue(TitleFontFamilyProperty);
        set => SetValue(TitleFontFamilyProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontSize">TitleFontSize</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontSize">TitleFontSize</see>.</value>
    public double TitleFontSize {
        get => GetValue(TitleFontSizeProperty);
        set => SetValue(TitleFontSizeProperty, value);
    }

    /// <summary>
    /// Gets or sets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontWeight">TitleFontWeight</see>.
    /// </summary>
    /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.TitleFontWeight">TitleFontWeight</see>.</value>
    public FontWeight TitleFontWeight {
        get => GetValue(TitleFontWeightProperty);
        set => SetValue(TitleFontWeightProperty, value);
    }

    /// <summary>
    /// Gets the command that toggles the auto-hide state of the tool windows.
    /// </summary>
    /// <value>The toggle auto-hide command.</value>
    public System.Windows.Input.ICommand ToggleAutoHideCommand =>
        toggleAutoHideCommand ??= new DelegateCommand<object?>(ToggleAutoHide, CanToggleAutoHide);

    /// <summary>
    /// Gets or sets the template to use for drawing the unpin button.
    /// </summary>
    /// <value>The content template.</value>
    public IDataTemplate? UnpinButtonContentTemplate {
        get => GetValue(UnpinButtonContentTemplateProperty);
        set => SetValue(UnpinButtonContentTemplateProperty, value);
    }

    /// <summary>
    /// Provides member data for a ToolWindowContainer.
    /// </summary>
    public class ToolWindowContainerTemplateSettings : AvaloniaObject {
        /// <summary>
        /// Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings.UIToolWindowContainerCloseButtonTextWithKeyGesture">UIToolWindowContainerCloseButtonTextWithKeyGesture</see> property.
        /// This field is read-only.
        /// </summary>
        public static readonly DirectProperty<ToolWindowContainerTemplateSettings, string?> UIToolWindowContainerCloseButtonTextWithKeyGestureProperty =
            AvaloniaProperty.RegisterDirect<ToolWindowContainerTemplateSettings, string?>(nameof(UIToolWindowContainerCloseButtonTextWithKeyGesture),
                static x => x.UIToolWindowContainerCloseButtonTextWithKeyGesture);

        /// <summary>
        /// Identifies the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings.UIToolWindowContainerOptionsButtonTextWithKeyGesture">UIToolWindowContainerOptionsButtonTextWithKeyGesture</see> property.
        /// This field is read-only.
        /// </summary>
        public static readonly DirectProperty<ToolWindowContainerTemplateSettings, string?> UIToolWindowContainerOptionsButtonTextWithKeyGestureProperty =
            AvaloniaProperty.RegisterDirect<ToolWindowContainerTemplateSettings, string?>(nameof(UIToolWindowContainerOptionsButtonTextWithKeyGesture),
                static x => x.UIToolWindowContainerOptionsButtonTextWithKeyGesture);

        private readonly WeakReference<ToolWindowContainer> owner;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings">ToolWindowContainerTemplateSettings</see> class.
        /// </summary>
        public ToolWindowContainerTemplateSettings(ToolWindowContainer templatedControl) {
            owner = new WeakReference<ToolWindowContainer>(templatedControl);
        }

        /// <summary>
        /// Gets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings.UIToolWindowContainerCloseButtonTextWithKeyGesture">UIToolWindowContainerCloseButtonTextWithKeyGesture</see>.
        /// </summary>
        /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings.UIToolWindowContainerCloseButtonTextWithKeyGesture">UIToolWindowContainerCloseButtonTextWithKeyGesture</see>.</value>
        public string? UIToolWindowContainerCloseButtonTextWithKeyGesture {
            get {
                string? keyGestureText = null;
                if (owner.TryGetTarget(out ToolWindowContainer? target)) {
                    keyGestureText = target.CloseKeyGesture?.ToPlatformString();
                }
                return StringResources.GetString(SRName.UIToolWindowContainerCloseButtonText, keyGestureText);
            }
        }

        /// <summary>
        /// Gets the <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings.UIToolWindowContainerOptionsButtonTextWithKeyGesture">UIToolWindowContainerOptionsButtonTextWithKeyGesture</see>.
        /// </summary>
        /// <value>The <see cref="P:QuaneniaSoftware.UI.Avalonia.Controls.Docking.ToolWindowContainer.ToolWindowContainerTemplateSettings.UIToolWindowContainerOptionsButtonTextWithKeyGesture">UIToolWindowContainerOptionsButtonTextWithKeyGesture</see>.
        /// </value>
        public string? UIToolWindowContainerOptionsButtonTextWithKeyGesture {
            get {
                string? keyGestureText = null;
                if (owner.TryGetTarget(out ToolWindowContainer? target)) {
                    keyGestureText = target.OpenOptionsMenuKeyGesture?.ToPlatformString();
                }
                return StringResources.GetString(SRName.UIToolWindowContainerOptionsButtonText, keyGestureText);
            }
        }
    }
}
