/*
 * Hosts a UserPromptControl in a modal, non-taskbar window and turns the prompt's outcome into a
 * MessageBoxResult. ShowDialogCore builds the window, resolves an owner, clears the control's
 * Result, positions the window, runs the caller's InitializeAction and awaits ShowDialog<bool>.
 * While the window is open it listens to the control's PropertyChanged, and a non-null Result
 * closes it with true, so the answer comes from ResultResolved. Closing with false, such as by
 * Escape, yields the control's CloseResult instead. The constructor chooses the chrome by wrapping
 * the control in a title bar, a shadowed WindowControl frame, or nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

using QuaneniaSoftware.Logging;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;

using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

[ToolboxItem(false)]
public class UserPromptWindow : Window
{
	private static readonly Logger s_logger = LoggerFactory.DefaultInstance.CreateLogger<UserPromptWindow>();

	internal UserPromptWindow(
		UserPromptControl userPromptControl,
		UserPromptWindowOptions? options = null)
	{
		this.UserPromptControl = userPromptControl ?? throw new ArgumentNullException(nameof(userPromptControl));

		options ??= new UserPromptWindowOptions();

		this.SizeToContent = SizeToContent.WidthAndHeight;
		this.UseLayoutRounding = true;

		// An unspecified CanResize becomes false through SetCurrentValue, which sets the value
		// without making it a local value.
		if (options.CanResize.HasValue)
			this.CanResize = options.CanResize.Value;
		else
			this.SetCurrentValue(CanResizeProperty, false);
		this.ShowInTaskbar = false;
		// The title is resolved from the optional override and the control's status icon.
		this.Title = UserPromptBuilder.ResolveTitle(options.Title, userPromptControl.StandardStatusIcon);
		this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

		// Runs last, because it reads CanResize and the control's IsCloseAllowed, which are set
		// above.
		this.SetPostConfigurationContents(options);
	}

	private void CopyToClipboard()
		=> this.UserPromptControl.CopyToClipboard(this.Title);

	private void Window_Closed()
	{
		this.AllowCloseChecking = false;
		// Unsubscribing here means a closed window no longer reacts to later Result changes on the
		// same control.
		this.SetDialogCloseCloseChecking(this.UserPromptControl, false);
	}

	private void Window_Opened()
	{
		this.AllowCloseChecking = true;
		this.SetDialogCloseCloseChecking(this.UserPromptControl, true);
	}

	/// <summary>
	/// Shows a dialog with the specified parameters.
	/// </summary>
	/// <param name="userPromptControl">The <see cref="UserPromptControl" /> to display in the window.</param>
	/// <param name="options">An optional set of <see cref="UserPromptWindowOptions" />.</param>
	/// <returns>A <see cref="Task{TResult}" /> that resolves to the <see cref="MessageBoxResult" /> from the prompt.</returns>
	/// <exception cref="ArgumentException"><c>owner</c> was <see langword="null" /> and there was no suitable default owner.</exception>
	/// <exception cref="ArgumentNullException"><c>userPromptControl</c> was <see langword="null" />.</exception>
	public static Task<MessageBoxResult> ShowDialog(
		UserPromptControl userPromptControl,
		UserPromptWindowOptions? options)
		=> ShowDialogCore(userPromptControl, options);

	private static async Task<MessageBoxResult> ShowDialogCore(
		UserPromptControl userPromptControl,
		UserPromptWindowOptions? options = null)
	{
		options ??= new UserPromptWindowOptions();

		var dialog = new UserPromptWindow(userPromptControl, options);

		// An explicit owner wins; otherwise an active visible window or the main window is used,
		// and with neither the call throws.
		var owner = options.Owner;
		if (owner is null)
			owner = UserPromptWindow.GetDefaultOwner(dialog);
		if (owner is null)
			throw new ArgumentException("A default owner could not be determined, so owner must be defined.");

		// Clearing Result lets a later assignment register as a change, even when the value equals
		// one left from an earlier showing.
		userPromptControl.Result = null;

		// The constructor sets CenterScreen, so this branch runs here; InitializeAction runs
		// afterwards and can still change the position.
		if (dialog.WindowStartupLocation != WindowStartupLocation.Manual)
		{
			var screen = owner.Screens.ScreenFromVisual(owner);
			var screenTopLeft = screen?.Bounds.TopLeft ?? owner.Position;
			dialog.Position = screenTopLeft;
		}

		options.InitializeAction?.Invoke(dialog);

		// True comes only from Close(true) after Result is set; any other close, including Escape,
		// returns CloseResult, or the enum's default value when that is null.
		if (await dialog.ShowDialog<bool>(owner))
			return dialog.UserPromptResult ?? MessageBoxResult.None;
		else
			return userPromptControl.CloseResult.GetValueOrDefault();
	}

	/// <summary>
	/// Returns the default owner <see cref="Window" /> instance.
	/// </summary>
	/// <param name="target">The target <see cref="Window" />.</param>
	/// <returns>The default owner <see cref="Window" /> instance.</returns>
	internal static Window? GetDefaultOwner(
		Window target)
	{
		Window? owner = null;
		try
		{
			if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
				owner = desktop.Windows.FirstOrDefault(w => w.IsActive && w != target && w.IsEffectivelyVisible) ?? desktop.MainWindow;
		}
		catch (Exception ex)
		{
			// A failure is logged and leaves owner null, so the caller raises its own
			// ArgumentException.
			s_logger?.LogError(ex, "Exception getting default owner window.");
		}
		// Covers the case where the main window fallback is the dialog itself.
		if (owner == target)
			owner = null;
		return owner;
	}

	protected override AutomationPeer? OnCreateAutomationPeer()
		=> new UserPromptWindowAutomationPeer(this);

	private void SetDialogCloseCloseChecking(
		UserPromptControl userPromptControl,
		bool enableCloseChecking)
	{
		if (userPromptControl is null)
			return;

		if (enableCloseChecking)
			this.UserPromptControl.PropertyChanged += this.UserPromptControl_PropertyChanged;
		else
			this.UserPromptControl.PropertyChanged -= this.UserPromptControl_PropertyChanged;
	}

	private void SetPostConfigurationContents(
		UserPromptWindowOptions options)
	{
		var decorations = options.ChromedDecorations ?? UserPromptBuilder.DefaultDialogChromedDecorations;
		// TitleBarOnlyPreferred is treated as TitleBarOnly, and a resizable window also drops Full
		// down to TitleBarOnly; for example, Full with CanResize true gives a plain title bar over
		// the control.
		if (decorations == ChromedDecorations.TitleBarOnlyPreferred)
			decorations = ChromedDecorations.TitleBarOnly;
		if (decorations == ChromedDecorations.Full
			&& (options.CanResize ?? false))
			decorations = ChromedDecorations.TitleBarOnly;

		Control content;
		if (decorations == ChromedDecorations.TitleBarOnly
			|| decorations == ChromedDecorations.Full)
		{
			var titleBar = new WindowTitleBar
			{
				IsMaximizeButtonAllowed = false,
				IsMinimizeButtonAllowed = false,
				IsRestoreButtonAllowed = false,
				IsCloseButtonAllowed = this.UserPromptControl.IsCloseAllowed,
				ZIndex = 100
			};
			// The title bar follows the prompt's background so the two read as one surface.
			titleBar.BindToProperty(
				TemplatedControl.BackgroundProperty,
				this.UserPromptControl,
				TemplatedControl.BackgroundProperty,
				BindingMode.OneWay);
			titleBar.SetValue(DockPanel.DockProperty, Dock.Top);

			var innerContent = new DockPanel();
			innerContent.Children.Add(titleBar);
			innerContent.Children.Add(this.UserPromptControl);
			content = innerContent;

			if (decorations == ChromedDecorations.Full)
			{
				// With Full, the system frame is removed and WindowControl draws the border and
				// shadow instead.
				this.SystemDecorations = SystemDecorations.None;
				titleBar.CanConfigureWindowClientArea = false;

				var windowControl = new WindowControl
				{
					Margin = new Thickness(4, 4, 4, 12),
					Content = content,
					HasTitleBar = false,
					IsShadowEnabled = true
				};
				windowControl.BindToProperty(
					WindowControl.CanResizeProperty,
					this,
					CanResizeProperty,
					BindingMode.OneWay);

				content = windowControl;
				// A transparent window lets the shadow and the 4/4/4/12 margin around the frame
				// show through.
				this.Background = Brushes.Transparent;
				this.TransparencyLevelHint = new[] {WindowTransparencyLevel.Transparent};
			}
			else
				this.BindToProperty(
					TemplatedControl.BackgroundProperty,
					this.UserPromptControl,
					TemplatedControl.BackgroundProperty,
					BindingMode.OneWay);
		}
		else
			content = this.UserPromptControl;

		// The control's own border, corners and shadow are cleared in every case, because the
		// window or frame supplies them.
		this.UserPromptControl.BorderThickness = new Thickness();
		this.UserPromptControl.CornerRadius = new CornerRadius();
		this.UserPromptControl.IsShadowEnabled = false;

		this.Content = content;
	}

	/// <summary>
	/// A window will be closed if it is configured to check for close. This normally happens when
	/// <see cref="UserPromptControl.Result" />
	/// changes to a non-<see langword="null" /> value.
	/// </summary>
	/// <param name="sender">The sender of the event.</param>
	/// <param name="e">An <see cref="AvaloniaPropertyChangedEventArgs" /> that contains the event data.</param>
	private void UserPromptControl_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
	{
		// Ignores changes before the window opens and after it closes.
		if (!this.AllowCloseChecking)
			return;

		if (e.Property == UserPromptControl.ResultProperty)
		{
			// Check for completion
			if (e.NewValue is not null
				&& e.NewValue != AvaloniaProperty.UnsetValue)
			{
				// The true result tells ShowDialogCore to read ResultResolved rather than
				// CloseResult.
				this.Close(true);
			}
		}
	}

	protected override void OnClosed(EventArgs e)
	{
		this.Window_Closed();
		base.OnClosed(e);
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		var isHandled = false;
		var hotkeys = Application.Current?.PlatformSettings?.HotkeyConfiguration;
		// The platform copy gesture copies the prompt text together with the window title.
		if (hotkeys?.Copy is not null && hotkeys.Copy.Any(g => g.Matches(e)))
		{
			this.CopyToClipboard();
			isHandled = true;
		}
		else
		{
			switch (e.Key)
			{
				case Key.Escape:
					// Escape is marked handled even when closing is not allowed, so it never
					// reaches the base handler.
					if (this.UserPromptControl?.IsCloseAllowed ?? false)
						this.Close(false);
					isHandled = true;
					break;

				case Key.F1:
					this.UserPromptControl?.HelpCommand?.Execute(this.UserPromptControl?.HelpCommandParameter);
					isHandled = true;
					break;
			}
		}

		if (isHandled)
			e.Handled = true;
		else
			base.OnKeyDown(e);
	}

	protected override void OnOpened(EventArgs e)
	{
		// Subscribing before focusing the default button means a Result set during opening still
		// closes the window.
		this.Window_Opened();

		this.UserPromptControl?.DetectAndFocusDefaultButton();

		base.OnOpened(e);
	}

	internal MessageBoxResult? UserPromptResult
		=> this.UserPromptControl.ResultResolved;

	private UserPromptControl UserPromptControl { get; set; }

	private bool AllowCloseChecking { get; set; }
}
