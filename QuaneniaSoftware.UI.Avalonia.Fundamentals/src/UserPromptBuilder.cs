using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.Logging;
using QuaneniaSoftware.Properties.Shared;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>Represents a builder of a <see cref="UserPromptControl"/>.</summary>
public sealed class UserPromptBuilder {
	private static readonly Logger? log = LoggerFactory.DefaultInstance?.CreateLogger<UserPromptBuilder>();

	private readonly HashSet<Func<Button>> buttonFactories = [];
	private Action<UserPromptBuilder> afterInitializeCallback = _ => { };
	private Action<UserPromptBuilder> afterInitializeUserCallback = _ => { };
	private Action<UserPromptBuilder, UserPromptWindow> afterInitializeWindowUserCallback = (_, _) => { };
	private Action<UserPromptBuilder, MessageBoxResult> afterDisplayCallback = (_, _) => { };
	private Action<UserPromptBuilder> beforeDisplayCallback = _ => { };
	private Action<UserPromptBuilder, UserPromptResponseEventArgs> beforeRespondCallback = (_, _) => { };
	private Action<UserPromptBuilder, WindowControl> beforeResizeWindowCallback = (_, _) => { };
	private double autoSizeMinimumWidth = 500;
	private bool hasRespondingSubscribers;
	private bool hasResizeWindowSubscribers;
	private static string? fallbackTitle;
	private static Action<UserPromptBuilder> setDefaults = _ => { };

	private static ChromedDecorations defaultDialogChromedDecorations = ChromedDecorations.TitleBarOnlyPreferred;
	private static UserPromptDisplayMode defaultDisplayMode = UserPromptDisplayMode.DialogPreferred;
	private static UserPromptOverlayTitleMode defaultOverlayTitleMode = UserPromptOverlayTitleMode.ShowWhenNoHeader;

	// This private constructor is used by the Configure static method.
	private UserPromptBuilder() { }

	/// <summary>Creates a new builder instance to configure a <see cref="UserPromptControl"/>.</summary>
	/// <returns>A <see cref="UserPromptBuilder"/>.</returns>
	public static UserPromptBuilder Configure() {
		var builder = new UserPromptBuilder();

		setDefaults(builder);

		return builder;
	}

	private Func<UserPromptControl, object?>? GetCheckBoxContentCallback { get; set; }

	private Func<UserPromptControl, object?>? GetContentCallback { get; set; }

	private Func<UserPromptControl, object?>? GetExpandedInformationContentCallback { get; set; }

	private Func<UserPromptControl, object?>? GetFooterContentCallback { get; set; }

	private Func<UserPromptControl, object?>? GetHeaderContentCallback { get; set; }

	/// <summary>Executes a user callback after the control was initialized.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder AfterInitialize(Action<UserPromptBuilder> callback) {
		this.afterInitializeUserCallback += callback;

		return this;
	}

	/// <summary>Executes a user callback after the window was initialized.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder AfterInitializeWindow(Action<UserPromptWindow> callback) {
		if (callback is not null)
			return this.AfterInitializeWindow((builder, window) => callback(window));
		return this;
	}

	/// <summary>Executes a user callback after the window was initialized.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder AfterInitializeWindow(Action<UserPromptBuilder, UserPromptWindow> callback) {
		this.afterInitializeWindowUserCallback += callback;

		return this;
	}

	/// <summary>Processes configured options and prepares the control instance.</summary>
	private void Build() {
		if (this.Instance is not null)
			throw new InvalidOperationException("The same builder cannot be used to create more than one instance, and an instance has already been built.");

		using var _ = log?.BeginScope();

		// Build control
		this.Instance = new UserPromptControl();

		// Notify user callbacks that the control was created
		this.afterInitializeUserCallback(this);

		// Configure control
		if (this.ButtonItemsClipboardText is not null)
			this.Instance.ButtonItemsClipboardText = this.ButtonItemsClipboardText;
		if (this.ButtonItemsHorizontalAlignment.HasValue)
			this.Instance.ButtonItemsHorizontalAlignment = this.ButtonItemsHorizontalAlignment.Value;
		if (this.ContentClipboardText is not null)
			this.Instance.ContentClipboardText = this.ContentClipboardText;
		if (this.HorizontalContentAlignment.HasValue)
			this.Instance.HorizontalContentAlignment = this.HorizontalContentAlignment.Value;
		if (this.HorizontalScrollBarVisibility.HasValue)
			this.Instance.HorizontalScrollBarVisibility = this.HorizontalScrollBarVisibility.Value;
		if (this.StandardButtons.HasValue)
			this.Instance.StandardButtons = this.StandardButtons.Value;
		if (this.VerticalContentAlignment.HasValue)
			this.Instance.VerticalContentAlignment = this.VerticalContentAlignment.Value;
		if (this.VerticalScrollBarVisibility.HasValue)
			this.Instance.VerticalScrollBarVisibility = this.VerticalScrollBarVisibility.Value;

		// Configure button items
		if (this.ButtonTheme is not null)
			this.Instance.ButtonTheme = this.ButtonTheme;
		if (this.DefaultButtonClasses is not null)
			this.Instance.DefaultButtonClasses = this.DefaultButtonClasses;

		// Configure status icon
		if (this.StandardStatusIcon.HasValue)
			this.Instance.StandardStatusIcon = this.StandardStatusIcon.Value;
		if (this.StatusIcon is not null)
			this.Instance.StatusIcon = this.StatusIcon;
		if (this.StatusIconTemplate is not null)
			this.Instance.StatusIconTemplate = this.StatusIconTemplate;
		if (this.HelpCommand is not null) {
			this.Instance.HelpCommand = this.HelpCommand;
			if (this.HelpCommandParameter is not null)
				this.Instance.HelpCommandParameter = this.HelpCommandParameter;
		}

		// Content
		var autoSize = this.AutoSize;
		if (this.Instance.Content is null) {
			var content = this.GetContentCallback?.Invoke(this.Instance);
			if (content is null)
				throw new InvalidOperationException("No content configured.");

			if (content is string message) {
				content = message;

				if (!autoSize.HasValue)
					autoSize = true;
			}

			this.Instance.Content = content;
		}

		if (autoSize.GetValueOrDefault()) {
			// Must go on AttachedToVisualTree since the primary window may not be assigned
			this.Instance.AttachedToVisualTree += this.Instance_AttachedToVisualTree;
		}
		else {
			// Set initial position given WindowStartupLocation
			var windowStartupLocation = this.WindowStartupLocation;
			if (windowStartupLocation.HasValue) {
				this.AfterInitializeWindow(window => window.WindowStartupLocation = this.WindowStartupLocation.Value);
			}
		}

		var headerContent = PrepareContent(this.GetHeaderContentCallback?.Invoke(this.Instance));
		if (headerContent is not null)
			this.Instance.Header = headerContent;
		if (this.HeaderClipboardText is not null)
			this.Instance.HeaderClipboardText = this.HeaderClipboardText;
		if (this.HeaderBackground is not null)
			this.Instance.HeaderBackground = this.HeaderBackground;
		if (this.HeaderBorderBrush is not null)
			this.Instance.HeaderBorderBrush = this.HeaderBorderBrush;
		if (this.HeaderBorderThickness.HasValue)
			this.Instance.HeaderBorderThickness = this.HeaderBorderThickness.Value;
		if (this.HeaderFontSize.HasValue)
			this.Instance.HeaderFontSize = this.HeaderFontSize.Value;
		if (this.HeaderForeground is not null)
			this.Instance.HeaderForeground = this.HeaderForeground;
		if (this.HeaderTemplate is not null)
			this.Instance.HeaderTemplate = this.HeaderTemplate;

		// Add buttons
		var resultButtons = this.buttonFactories
			.Select(factory => factory?.Invoke())
			.Where(button => button is not null)
			.ToList();

		// Set close result before default result to avoid setting IsDefault and IsCancel together
		if (this.CloseResult.HasValue) {
			// Adjust IsCancel
			foreach (var button in resultButtons)
				button!.IsCancel = UserPromptControl.GetButtonResult(button) == this.CloseResult.Value;

			// Set close result directly
			this.Instance.CloseResult = this.CloseResult.Value;
		}
		else {
			// Set close result from IsCancel
			var closeButton = resultButtons.FirstOrDefault(button => button!.IsCancel);
			if (closeButton is not null)
				this.Instance.CloseResult = UserPromptControl.GetButtonResult(closeButton);
		}

		// Set default result from IsDefault else from DefaultResult
		var defaultButton = resultButtons.FirstOrDefault(button => button!.IsDefault);
		if (defaultButton is not null) {
			this.Instance.DefaultResult = UserPromptControl.GetButtonResult(defaultButton);
		}
		else if (this.DefaultResult.HasValue) {
			// Adjust IsDefault
			foreach (var button in resultButtons) {
				var result = UserPromptControl.GetButtonResult(button!);
				button!.IsDefault = result == this.DefaultResult.Value;
			}

			// Set default result directly
			this.Instance.DefaultResult = this.DefaultResult.Value;
		}

		// Configure help button
		if (this.HelpCommand is not null) {
			this.Instance.StandardButtons |= MessageBoxButtons.Help;

			var helpButton = resultButtons.FirstOrDefault(button => UserPromptControl.GetButtonResult(button!) == MessageBoxResult.Help);
			if (helpButton is null && resultButtons.Any()) {
				helpButton = UserPromptButtonBuilder.Configure()
					.WithResult(MessageBoxResult.Help)
					.WithCommand(this.HelpCommand, this.HelpCommandParameter)
					.Build(this);
				resultButtons.Add(helpButton);
			}
		}

		// Assign buttons
		if (resultButtons.Any())
			this.Instance.ButtonItems = resultButtons!;

		// Checkbox
		var checkBoxContent = PrepareContent(this.GetCheckBoxContentCallback?.Invoke(this.Instance), true);
		if (checkBoxContent is not null)
			this.Instance.CheckBoxContent = checkBoxContent;
		if (this.CheckBoxContentClipboardText is not null)
			this.Instance.CheckBoxContentClipboardText = this.CheckBoxContentClipboardText;
		if (this.CheckBoxContentTemplate is not null)
			this.Instance.CheckBoxContentTemplate = this.CheckBoxContentTemplate;
		if (this.IsChecked.HasValue)
			this.Instance.IsChecked = this.IsChecked.Value;

		// Expanded information
		var expandedInformationContent = PrepareContent(this.GetExpandedInformationContentCallback?.Invoke(this.Instance));
		if (expandedInformationContent is not null)
			this.Instance.ExpandedInformationContent = expandedInformationContent;
		if (this.ExpandedInformationCollapsedHeaderText is not null)
			this.Instance.ExpandedInformationCollapsedHeaderText = this.ExpandedInformationCollapsedHeaderText;
		if (this.ExpandedInformationExpandedHeaderText is not null)
			this.Instance.ExpandedInformationExpandedHeaderText = this.ExpandedInformationExpandedHeaderText;
		if (this.ExpandedInformationContentClipboardText is not null)
			this.Instance.ExpandedInformationContentClipboardText = this.ExpandedInformationContentClipboardText;
		if (this.ExpandedInformationContentTemplate is not null)
			this.Instance.ExpandedInformationContentTemplate = this.ExpandedInformationContentTemplate;
		if (this.IsExpanded.HasValue)
			this.Instance.IsExpanded = this.IsExpanded.Value;

		// Footer
		var footerContent = PrepareContent(this.GetFooterContentCallback?.Invoke(this.Instance));
		if (footerContent is not null)
			this.Instance.Footer = footerContent;
		if (this.FooterClipboardText is not null)
			this.Instance.FooterClipboardText = this.FooterClipboardText;
		if (this.FooterTemplate is not null)
			this.Instance.FooterTemplate = this.FooterTemplate;
		if (this.FooterIcon is not null)
			this.Instance.FooterIcon = this.FooterIcon;
		if (this.FooterIconTemplate is not null)
			this.Instance.FooterIconTemplate = this.FooterIconTemplate;

		// Don't subscribe unless someone is listening
		if (this.hasRespondingSubscribers)
			this.Instance.Responding += Instance_Responding;

		this.afterInitializeCallback(this);
	}

	/// <summary>Prepares content for display, optionally wrapping string content in an <see cref="AccessText"/>.</summary>
	/// <param name="content">The content.</param>
	/// <param name="useAccessText">Whether string content should be wrapped in an <see cref="AccessText"/>.</param>
	/// <returns>The prepared content.</returns>
	private static object? PrepareContent(object? content, bool useAccessText = false) {
		if (content is string text) {
			if (!useAccessText)
				return text;

			return new AccessText() { Text = text };
		}

		return content;
	}

	/// <summary>Gets the width the control should use when auto-sizing.</summary>
	/// <param name="control">The control to measure.</param>
	/// <param name="startupLocation">The requested startup location, if any.</param>
	/// <param name="resolvedStartupLocation">The startup location that matches the area used for measuring, if any.</param>
	/// <returns>The width or <see langword="null"/> if it can't be calculated.</returns>
	private double? GetAutoSizeWidth(UserPromptControl control, WindowStartupLocation? startupLocation, out WindowStartupLocation? resolvedStartupLocation) {
		resolvedStartupLocation = default;

		bool useOwner = !startupLocation.HasValue || startupLocation.Value == global::Avalonia.Controls.WindowStartupLocation.CenterOwner;
		bool useScreen = !startupLocation.HasValue || startupLocation.Value != global::Avalonia.Controls.WindowStartupLocation.CenterOwner;

		if (control is not null && (useOwner | useScreen)) {
			var owner = this.GetOwnerResolved();
			var ownerWindow = owner as Window;
			if (ownerWindow is null || !ownerWindow.IsLoaded)
				ownerWindow = control.FindAncestorOfType<Window>();

			if (TryGetScreenCoordinates(ownerWindow, out var screenSize, out var scale)) {
				screenSize = new Size(screenSize.Width / scale.X, screenSize.Height / scale.Y);
				if (owner is null) {
					useOwner = false;
					useScreen = true;
				}
			}
			else {
				useScreen = false;
				useOwner = true;
			}

			if (owner is null)
				useOwner = false;

			foreach (var pass in new[] { 0, 1 }) {
				if (pass == 0 && !useOwner)
					continue;
				if (pass == 1 && !useScreen)
					continue;

				var availableSize = pass == 0 ? owner!.ClientSize : screenSize;
				var minimumWidth = Math.Min(this.AutoSizeMinimumWidth, availableSize.Width);
				var maxHeight = availableSize.Height * 0.7;
				var availableWidth = availableSize.Width;

				// Candidate widths that may be what the control needs in order to reach the height threshold
				List<double> candidates = new(5) { minimumWidth };

				foreach (var ratio in new[] { 0.5, 0.625, 0.75, 0.875 }) {
					var candidate = availableWidth * ratio;
					if (candidate > minimumWidth && candidate < availableSize.Width)
						candidates.Add(candidate);
				}

				var desiredWidth = minimumWidth;

				foreach (var candidateWidth in candidates) {
					desiredWidth = candidateWidth;

					control.Measure(new Size(candidateWidth, double.PositiveInfinity));
					if (double.IsPositiveInfinity(control.DesiredSize.Height))
						break;
					if (control.DesiredSize.Height <= maxHeight)
						break;
				}

				if (pass == 0
					&& control.DesiredSize.Width <= availableSize.Width
					&& control.DesiredSize.Height <= availableSize.Height
				) {
					resolvedStartupLocation = global::Avalonia.Controls.WindowStartupLocation.CenterOwner;
					return desiredWidth;
				}

				if (pass == 1) {
					resolvedStartupLocation = global::Avalonia.Controls.WindowStartupLocation.CenterScreen;
					return desiredWidth;
				}
			}
		}

		return null;
	}

	/// <summary>Returns the owner or attempts to resolve it if not configured in the builder.</summary>
	/// <returns>The owner or <see langword="null"/> if it can't be resolved.</returns>
	private TopLevel? GetOwnerResolved() {
		// The explicitly configured owner always takes precedence
		var owner = this.Owner;

		// Resolve to primary TopLevel as fallback
		if (owner is null) {
			owner = Application.Current?.ApplicationLifetime switch {
				IClassicDesktopStyleApplicationLifetime => UserPromptWindow.GetDefaultOwner(null),
				ISingleViewApplicationLifetime lifetime => TopLevel.GetTopLevel(lifetime.MainView),
				_ => null,
			};
		}

		return owner;
	}

	/// <summary>Gets the title to display for a prompt.</summary>
	/// <param name="explicitTitle">An explicitly configured title.</param>
	/// <param name="standardImage">An optional <see cref="MessageBoxImage"/> that is displayed by the control.</param>
	/// <returns>The title to display (may be null).</returns>
	internal static string? ResolveTitle(string? explicitTitle, MessageBoxImage? standardImage) {
		var result = explicitTitle;

		if (string.IsNullOrEmpty(result))
			result = ResolveStandardTitle(standardImage);

		if (string.IsNullOrEmpty(result))
			result = FallbackTitle;

		if (string.IsNullOrEmpty(result))
			result = Assembly.GetEntryAssembly()?.GetTitleMetadata();

		return result;
	}

	/// <summary>Resolves the title of a <see cref="MessageBoxImage"/>.</summary>
	/// <param name="standardImage">An optional <see cref="MessageBoxImage"/> that is displayed by the control.</param>
	/// <returns>The title (may be null).</returns>
	private static string? ResolveStandardTitle(MessageBoxImage? standardImage) {
		if (!standardImage.HasValue)
			return null;

		var title = standardImage switch {
			MessageBoxImage.Error => SR.GetString(SRName.RMessageBoxTitleError),
			MessageBoxImage.Information => SR.GetString(SRName.RMessageBoxTitleInformation),
			MessageBoxImage.Question => SR.GetString(SRName.RMessageBoxTitleQuestion),
			MessageBoxImage.Warning => SR.GetString(SRName.RMessageBoxTitleWarning),
			var _ => SR.GetString(SRName.RMessageBoxTitleNone)
		};

		if (!string.IsNullOrEmpty(title))
			return title;

		return null;
	}

	/// <summary>Asynchronously displays a <see cref="UserPromptControl"/>.</summary>
	/// <returns>
	/// A <see cref="Task"/> containing a <see cref="MessageBoxResult">MessageBoxResult</see> that indicates which button the user clicked to dismiss the prompt.
	/// </returns>
	public async Task<MessageBoxResult> Show() {
		this.Build();

		var canShowDialog = Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime;
		var displayMode = this.RequestedDisplayMode ?? DefaultDisplayMode;

		bool showDialog = displayMode switch {
			UserPromptDisplayMode.Dialog when (!canShowDialog) => throw new PlatformNotSupportedException("Dialogs are not supported on this platform. Use DialogPreferred to fallback to overlays when dialogs are not supported."),
			UserPromptDisplayMode.Dialog => true,
			UserPromptDisplayMode.Overlay => false,
			var _ => canShowDialog,
		};

		var owner = this.GetOwnerResolved();

		if (!showDialog && owner is UserPromptWindow) {
			showDialog = canShowDialog;
		}
		else if (showDialog) {
			if (
				WindowOverlayManager.TryFind(owner, out var overlayManager)
				&& overlayManager.Overlays.Any(x => x is UserPromptOverlayHost)
			) {
				showDialog = false;
			}
		}

		this.ActualDisplayMode = showDialog ? UserPromptDisplayMode.Dialog : UserPromptDisplayMode.Overlay;

		this.beforeDisplayCallback(this);

		var result = showDialog
			? await this.ShowDialog()
			: await this.ShowOverlay();

		this.afterDisplayCallback(this, result);

		return result;
	}

	/// <summary>Resolves the control and shows it as a dialog box.</summary>
	/// <returns>
	/// A <see cref="Task"/> containing a <see cref="MessageBoxResult"/> response for the user prompt.
	/// </returns>
	private async Task<MessageBoxResult> ShowDialog() {
		if (this.Instance is null)
			throw new InvalidOperationException();

		var options = new UserPromptWindowOptions() {
			Title = this.Title,
			Owner = this.Owner as Window,
			InitializeAction = InitializeWindow,
			CanResize = this.CanResize,
			ChromedDecorations = this.DialogChromedDecorations,
		};

		void InitializeWindow(UserPromptWindow window) {
			this.afterInitializeWindowUserCallback?.Invoke(this, window);
		}

		var result = await UserPromptWindow.ShowDialog(this.Instance, options);

		return result;
	}

	/// <summary>Resolves the control and shows it as an overlay.</summary>
	/// <returns>
	/// A <see cref="Task"/> containing a <see cref="MessageBoxResult"/> response for the user prompt.
	/// </returns>
	private async Task<MessageBoxResult> ShowOverlay() {
		if (this.Instance is not { } instance)
			throw new InvalidOperationException();

		var owner = this.GetOwnerResolved()
			?? throw new InvalidOperationException("Overlay cannot be shown when TopLevel cannot be resolved.");

		var overlayTitleMode = this.OverlayTitleMode ?? DefaultOverlayTitleMode;
		string? overlayTitle = overlayTitleMode switch {
			UserPromptOverlayTitleMode.AlwaysHide => null,
			UserPromptOverlayTitleMode.AlwaysShow => ResolveTitle(this.Title, this.Instance.StandardStatusIcon) ?? " ",
			UserPromptOverlayTitleMode.ShowWhenNoHeader => (instance.HasHeader ? null : ResolveTitle(this.Title, this.Instance.StandardStatusIcon)),
			var _ => null,
		};
		var overlay = new UserPromptOverlayHost(instance, overlayTitle);

		if (this.CanResize.HasValue || this.hasResizeWindowSubscribers) {
			if (!SetOverlayResizing())
				overlay.TemplateApplied += (_, _) => SetOverlayResizing();
		}

		MessageBoxResult? response = default;
		instance.Responding += HandleInstanceResponding;

		WindowOverlayManager.Show(owner, overlay);

		async Task WaitForResponse() {
			do {
				await Task.Delay(250);
			}
			while (response is null);
		}

		await Task.Run(WaitForResponse);

		void HandleInstanceResponding(object? sender, UserPromptResponseEventArgs e) {
			if (e.Cancel)
				return;

			response = Enum.TryParse(e.Response?.ToString(), out MessageBoxResult result) ? result : MessageBoxResult.None;
			WindowOverlayManager.Hide(owner, overlay);
		}

		bool SetOverlayResizing() {
			var windowControl = overlay.WindowControlInternal;
			if (windowControl is not null) {
				if (this.CanResize.HasValue)
					windowControl.CanResize = this.CanResize.Value;

				this.beforeResizeWindowCallback(this, windowControl);
				return true;
			}

			return false;
		}

		return response.GetValueOrDefault(MessageBoxResult.None);
	}

	/// <summary>Sizes and positions the auto-sized control once it is attached to the visual tree.</summary>
	private void Instance_AttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
		var instance = this.Instance!;
		var requestedStartupLocation = this.ActualDisplayMode.GetValueOrDefault() == UserPromptDisplayMode.Overlay
			? global::Avalonia.Controls.WindowStartupLocation.CenterOwner
			: this.WindowStartupLocation;

		UserPromptWindow? window = null;
		var width = this.GetAutoSizeWidth(instance, requestedStartupLocation, out var resolvedStartupLocation);
		var startupLocation = resolvedStartupLocation ?? requestedStartupLocation;

		if (width.HasValue || startupLocation.HasValue) {
			window = TopLevel.GetTopLevel(instance) as UserPromptWindow;
			if (startupLocation.HasValue && window is not null)
				window.WindowStartupLocation = startupLocation.Value;
		}

		if (width.HasValue) {
			if (window is not null && window.CanResize) {
				Dispatcher.UIThread.Post(() => {
					if (window.WindowStartupLocation == global::Avalonia.Controls.WindowStartupLocation.CenterScreen
						|| window.WindowStartupLocation == global::Avalonia.Controls.WindowStartupLocation.CenterOwner) {
						// Reposition
						var delta = window.Width - width.Value;
						var pos = window.Position;
						pos = pos.WithX(pos.X + (int)(delta / 2d).Round(RoundMode.Normal));
						window.Position = pos;
					}

					window.Width = width.Value;

					// Keep height sizing to content
					if (window.SizeToContent == SizeToContent.WidthAndHeight)
						window.SizeToContent = SizeToContent.Height;
				});
				return;
			}

			var owningPanel = instance.FindAncestorOfType<WindowControl>();
			if (owningPanel is not null && owningPanel.CanResize) {
				owningPanel.Width = width.Value;
				return;
			}

			instance.Width = width.Value;
		}
	}

	/// <summary>Invoked when the control raises its
	/// <see cref="UserPromptControl.Responding">Responding</see> event.</summary>
	private void Instance_Responding(object? sender, UserPromptResponseEventArgs e)
		=> this.beforeRespondCallback(this, e);

	static bool TryGetScreenCoordinates(Window? window, out Size workingAreaSize, out Point scale) {
		try {
			var screen = window?.Screens.ScreenFromWindow(window);
			if (screen is not null) {
				var scaling = screen.Scaling;
				scale = new Point(scaling, scaling);
				workingAreaSize = new Size(screen.WorkingArea.Width, screen.WorkingArea.Height);
				return true;
			}
		}
		catch (ObjectDisposedException) { }

		scale = new Point(1d, 1d);
		workingAreaSize = default;

		return false;
	}

	/// <summary>Configures the auto-size behavior for building the control.</summary>
	/// <param name="autoSize">Whether the control should be automatically sized.</param>
	/// <param name="minimumWidth">The minimum width to allow when auto-sizing.</param>
	/// <returns>A reference to the modified <see cref="UserPromptBuilder" />.</returns>
	public UserPromptBuilder WithAutoSize(bool? autoSize, double? minimumWidth = null) {
		this.AutoSize = autoSize;

		if (minimumWidth.HasValue)
			this.AutoSizeMinimumWidth = minimumWidth.Value;

		return this;
	}

	/// <summary>Configures the control content.</summary>
	/// <param name="content">The content.</param>
	public UserPromptBuilder WithContent(object? content) {
		this.GetContentCallback = _ => content;
		return this;
	}

	/// <summary>Configures the result when the control is closed normally without explicitly specifying a result.</summary>
	/// <param name="result">The result.</param>
	public UserPromptBuilder WithDefaultResult(MessageBoxResult? result) {
		this.DefaultResult = result;
		return this;
	}

	/// <summary>Configures the owner to which the control will be attached, as applicable.</summary>
	/// <param name="owner">The owner.</param>
	public UserPromptBuilder WithOwner(TopLevel? owner) {
		this.Owner = owner;
		return this;
	}

	/// <summary>Configures the standard buttons for the control.</summary>
	/// <param name="standardButtons">One or more of the <see cref="MessageBoxButtons"/> values that indicate which standard buttons to include.</param>
	public UserPromptBuilder WithStandardButtons(MessageBoxButtons? standardButtons) {
		this.StandardButtons = standardButtons;
		return this;
	}

	/// <summary>Configures the standard status icon that indicates the control's purpose.</summary>
	/// <param name="icon">One of the <see cref="MessageBoxImage"/> values that specifies the standard icon.</param>
	public UserPromptBuilder WithStatusIcon(MessageBoxImage? icon) {
		this.StandardStatusIcon = icon;
		return this;
	}

	/// <summary>Configures the optional title to display on a dialog or overlay.</summary>
	/// <param name="title">The title.</param>
	public UserPromptBuilder WithTitle(string? title) {
		this.Title = title;
		return this;
	}

	/// <summary>Executes a user callback after the prompt was dismissed, with its result.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder AfterDisplay(Action<UserPromptBuilder, MessageBoxResult> callback) {
		this.afterDisplayCallback += callback;
		return this;
	}

	/// <summary>Executes a user callback before the prompt is displayed.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder BeforeDisplay(Action<UserPromptBuilder> callback) {
		this.beforeDisplayCallback += callback;
		return this;
	}

	/// <summary>Executes a user callback when the user responds, before the prompt closes; the callback may cancel or change the response.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder BeforeRespond(Action<UserPromptBuilder, UserPromptResponseEventArgs> callback) {
		this.beforeRespondCallback += callback;
		this.hasRespondingSubscribers = true;
		return this;
	}

	/// <summary>Executes a user callback before the <see cref="WindowControl"/> of an overlay is sized.</summary>
	/// <param name="callback">The callback.</param>
	public UserPromptBuilder BeforeResizeWindow(Action<UserPromptBuilder, WindowControl> callback) {
		this.beforeResizeWindowCallback += callback;
		this.hasResizeWindowSubscribers = true;
		return this;
	}

	/// <summary>Adds a custom button.</summary>
	/// <param name="button">The builder of the button.</param>
	public UserPromptBuilder WithButton(UserPromptButtonBuilder button) {
		this.buttonFactories.Add(() => button.Build(this));
		return this;
	}

	/// <summary>Configures the clipboard text of the buttons.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithButtonItemsClipboardText(string? text) {
		this.ButtonItemsClipboardText = text;
		return this;
	}

	/// <summary>Configures how the buttons are horizontally aligned.</summary>
	/// <param name="alignment">The alignment.</param>
	public UserPromptBuilder WithButtonItemsHorizontalAlignment(HorizontalAlignment? alignment) {
		this.ButtonItemsHorizontalAlignment = alignment;
		return this;
	}

	/// <summary>Configures the theme applied to the buttons.</summary>
	/// <param name="theme">The theme.</param>
	public UserPromptBuilder WithButtonTheme(ControlTheme? theme) {
		this.ButtonTheme = theme;
		return this;
	}

	/// <summary>Configures whether the window or overlay can be resized.</summary>
	/// <param name="canResize">Whether it can be resized.</param>
	public UserPromptBuilder WithCanResize(bool? canResize) {
		this.CanResize = canResize;
		return this;
	}

	/// <summary>Configures the content of the check box.</summary>
	/// <param name="content">The content; a string may hold an access key.</param>
	public UserPromptBuilder WithCheckBoxContent(object? content) {
		this.GetCheckBoxContentCallback = _ => content;
		return this;
	}

	/// <summary>Configures the clipboard text of the check box.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithCheckBoxContentClipboardText(string? text) {
		this.CheckBoxContentClipboardText = text;
		return this;
	}

	/// <summary>Configures the template of the check box content.</summary>
	/// <param name="template">The template.</param>
	public UserPromptBuilder WithCheckBoxContentTemplate(IDataTemplate? template) {
		this.CheckBoxContentTemplate = template;
		return this;
	}

	/// <summary>Configures the result when the prompt is closed without a button.</summary>
	/// <param name="result">The result.</param>
	public UserPromptBuilder WithCloseResult(MessageBoxResult? result) {
		this.CloseResult = result;
		return this;
	}

	/// <summary>Configures the clipboard text of the content.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithContentClipboardText(string? text) {
		this.ContentClipboardText = text;
		return this;
	}

	/// <summary>Configures the space-separated classes applied to the default button.</summary>
	/// <param name="classes">The classes.</param>
	public UserPromptBuilder WithDefaultButtonClasses(string? classes) {
		this.DefaultButtonClasses = classes;
		return this;
	}

	/// <summary>Configures the decorations drawn by the dialog window instead of the system.</summary>
	/// <param name="decorations">The decorations.</param>
	public UserPromptBuilder WithDialogChromedDecorations(ChromedDecorations? decorations) {
		this.DialogChromedDecorations = decorations;
		return this;
	}

	/// <summary>Configures how the prompt is displayed.</summary>
	/// <param name="displayMode">The requested display mode.</param>
	public UserPromptBuilder WithDisplayMode(UserPromptDisplayMode? displayMode) {
		this.RequestedDisplayMode = displayMode;
		return this;
	}

	/// <summary>Configures the header text of the expanded information while it is collapsed.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithExpandedInformationCollapsedHeaderText(string? text) {
		this.ExpandedInformationCollapsedHeaderText = text;
		return this;
	}

	/// <summary>Configures the expanded information content.</summary>
	/// <param name="content">The content.</param>
	public UserPromptBuilder WithExpandedInformationContent(object? content) {
		this.GetExpandedInformationContentCallback = _ => content;
		return this;
	}

	/// <summary>Configures the clipboard text of the expanded information.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithExpandedInformationContentClipboardText(string? text) {
		this.ExpandedInformationContentClipboardText = text;
		return this;
	}

	/// <summary>Configures the template of the expanded information content.</summary>
	/// <param name="template">The template.</param>
	public UserPromptBuilder WithExpandedInformationContentTemplate(IDataTemplate? template) {
		this.ExpandedInformationContentTemplate = template;
		return this;
	}

	/// <summary>Configures the header text of the expanded information while it is expanded.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithExpandedInformationExpandedHeaderText(string? text) {
		this.ExpandedInformationExpandedHeaderText = text;
		return this;
	}

	/// <summary>Configures the clipboard text of the footer.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithFooterClipboardText(string? text) {
		this.FooterClipboardText = text;
		return this;
	}

	/// <summary>Configures the footer content.</summary>
	/// <param name="content">The content.</param>
	public UserPromptBuilder WithFooterContent(object? content) {
		this.GetFooterContentCallback = _ => content;
		return this;
	}

	/// <summary>Configures the icon displayed beside the footer.</summary>
	/// <param name="icon">The icon.</param>
	public UserPromptBuilder WithFooterIcon(object? icon) {
		this.FooterIcon = icon;
		return this;
	}

	/// <summary>Configures the template of the footer icon.</summary>
	/// <param name="template">The template.</param>
	public UserPromptBuilder WithFooterIconTemplate(IDataTemplate? template) {
		this.FooterIconTemplate = template;
		return this;
	}

	/// <summary>Configures the template of the footer.</summary>
	/// <param name="template">The template.</param>
	public UserPromptBuilder WithFooterTemplate(IDataTemplate? template) {
		this.FooterTemplate = template;
		return this;
	}

	/// <summary>Configures the background of the header.</summary>
	/// <param name="brush">The brush.</param>
	public UserPromptBuilder WithHeaderBackground(IBrush? brush) {
		this.HeaderBackground = brush;
		return this;
	}

	/// <summary>Configures the border brush of the header.</summary>
	/// <param name="brush">The brush.</param>
	public UserPromptBuilder WithHeaderBorderBrush(IBrush? brush) {
		this.HeaderBorderBrush = brush;
		return this;
	}

	/// <summary>Configures the border thickness of the header.</summary>
	/// <param name="thickness">The thickness.</param>
	public UserPromptBuilder WithHeaderBorderThickness(Thickness? thickness) {
		this.HeaderBorderThickness = thickness;
		return this;
	}

	/// <summary>Configures the clipboard text of the header.</summary>
	/// <param name="text">The text.</param>
	public UserPromptBuilder WithHeaderClipboardText(string? text) {
		this.HeaderClipboardText = text;
		return this;
	}

	/// <summary>Configures the header content.</summary>
	/// <param name="content">The content.</param>
	public UserPromptBuilder WithHeaderContent(object? content) {
		this.GetHeaderContentCallback = _ => content;
		return this;
	}

	/// <summary>Configures the font size of the header.</summary>
	/// <param name="fontSize">The font size.</param>
	public UserPromptBuilder WithHeaderFontSize(double? fontSize) {
		this.HeaderFontSize = fontSize;
		return this;
	}

	/// <summary>Configures the foreground of the header.</summary>
	/// <param name="brush">The brush.</param>
	public UserPromptBuilder WithHeaderForeground(IBrush? brush) {
		this.HeaderForeground = brush;
		return this;
	}

	/// <summary>Configures the template of the header.</summary>
	/// <param name="template">The template.</param>
	public UserPromptBuilder WithHeaderTemplate(IDataTemplate? template) {
		this.HeaderTemplate = template;
		return this;
	}

	/// <summary>Configures the command invoked by the Help button and by F1.</summary>
	/// <param name="command">The command.</param>
	/// <param name="parameter">The parameter passed to the command.</param>
	public UserPromptBuilder WithHelpCommand(ICommand? command, object? parameter = null) {
		this.HelpCommand = command;
		this.HelpCommandParameter = parameter;
		return this;
	}

	/// <summary>Configures how the content is horizontally aligned.</summary>
	/// <param name="alignment">The alignment.</param>
	public UserPromptBuilder WithHorizontalContentAlignment(HorizontalAlignment? alignment) {
		this.HorizontalContentAlignment = alignment;
		return this;
	}

	/// <summary>Configures the visibility of the horizontal scroll bar.</summary>
	/// <param name="visibility">The visibility.</param>
	public UserPromptBuilder WithHorizontalScrollBarVisibility(ScrollBarVisibility? visibility) {
		this.HorizontalScrollBarVisibility = visibility;
		return this;
	}

	/// <summary>Configures whether the check box is initially checked.</summary>
	/// <param name="isChecked">Whether it is checked.</param>
	public UserPromptBuilder WithIsChecked(bool? isChecked) {
		this.IsChecked = isChecked;
		return this;
	}

	/// <summary>Configures whether the expanded information is initially expanded.</summary>
	/// <param name="isExpanded">Whether it is expanded.</param>
	public UserPromptBuilder WithIsExpanded(bool? isExpanded) {
		this.IsExpanded = isExpanded;
		return this;
	}

	/// <summary>Configures when an overlay shows its title.</summary>
	/// <param name="mode">The mode.</param>
	public UserPromptBuilder WithOverlayTitleMode(UserPromptOverlayTitleMode? mode) {
		this.OverlayTitleMode = mode;
		return this;
	}

	/// <summary>Configures a custom status icon, in place of a standard one.</summary>
	/// <param name="icon">The icon.</param>
	public UserPromptBuilder WithStatusIcon(object? icon) {
		this.StatusIcon = icon;
		return this;
	}

	/// <summary>Configures the template of the status icon.</summary>
	/// <param name="template">The template.</param>
	public UserPromptBuilder WithStatusIconTemplate(IDataTemplate? template) {
		this.StatusIconTemplate = template;
		return this;
	}

	/// <summary>Configures how the content is vertically aligned.</summary>
	/// <param name="alignment">The alignment.</param>
	public UserPromptBuilder WithVerticalContentAlignment(VerticalAlignment? alignment) {
		this.VerticalContentAlignment = alignment;
		return this;
	}

	/// <summary>Configures the visibility of the vertical scroll bar.</summary>
	/// <param name="visibility">The visibility.</param>
	public UserPromptBuilder WithVerticalScrollBarVisibility(ScrollBarVisibility? visibility) {
		this.VerticalScrollBarVisibility = visibility;
		return this;
	}

	/// <summary>Configures the initial position of the dialog window.</summary>
	/// <param name="location">The location.</param>
	public UserPromptBuilder WithWindowStartupLocation(WindowStartupLocation? location) {
		this.WindowStartupLocation = location;
		return this;
	}

	/// <summary>Gets the display mode of the user prompt that was actually used.</summary>
	public UserPromptDisplayMode? ActualDisplayMode { get; private set; }

	/// <summary>Gets whether the content should automatically be sized to fit its container.</summary>
	/// <remarks>
	/// When not set, auto-sizing is enabled for string content. When auto-sizing, the width is chosen from candidates
	/// relative to the owner's client size or the screen's working area so that the content height fits within 70% of the available height.
	/// </remarks>
	public bool? AutoSize { get; private set; }

	/// <summary>Gets the minimum width to use when auto-sizing.</summary>
	public double AutoSizeMinimumWidth {
		get => this.autoSizeMinimumWidth;
		private set => this.autoSizeMinimumWidth = value;
	}

	/// <summary>Gets clipboard text to show for the bound <see cref="UserPromptControl.ButtonItems" /> when the user selects the clipboard option.</summary>
	public string? ButtonItemsClipboardText { get; private set; }

	/// <summary>Gets how buttons are horizontally positioned within the visual representation of their <see cref="UserPromptControl.ButtonItems" /> owner.</summary>
	public HorizontalAlignment? ButtonItemsHorizontalAlignment { get; private set; }

	/// <summary>Gets the theme applied to the buttons.</summary>
	public ControlTheme? ButtonTheme { get; private set; }

	/// <summary>Gets whether the <see cref="UserPromptControl"/> should be resizable when shown in a window or overlay.</summary>
	public bool? CanResize { get; private set; }

	/// <summary>Gets clipboard text to show for the bound <see cref="UserPromptControl.CheckBoxContent" /> when the user selects the clipboard option.</summary>
	public string? CheckBoxContentClipboardText { get; private set; }

	/// <summary>Gets a template that defines the visual representation of the <see cref="UserPromptControl.CheckBoxContent" />.</summary>
	public IDataTemplate? CheckBoxContentTemplate { get; private set; }

	/// <summary>Gets the control's result if the control is closed without explicitly specifying a result.</summary>
	public MessageBoxResult? CloseResult { get; private set; }

	/// <summary>Gets clipboard text to show for the bound <see cref="ContentControl.Content" /> when the user selects the clipboard option.</summary>
	public string? ContentClipboardText { get; private set; }

	/// <summary>Gets the classes applied to the default button.</summary>
	public string? DefaultButtonClasses { get; private set; }

	/// <summary>Gets the default chroming for a dialog window when dialog chromed decorations are not configured.</summary>
	public static ChromedDecorations DefaultDialogChromedDecorations => defaultDialogChromedDecorations;

	/// <summary>Gets the default display mode of a user prompt.</summary>
	public static UserPromptDisplayMode DefaultDisplayMode => defaultDisplayMode;

	/// <summary>Gets how an optional title of an overlay should be set in the absence of an explicit <see cref="UserPromptBuilder.OverlayTitleMode"/> setting.</summary>
	public static UserPromptOverlayTitleMode DefaultOverlayTitleMode => defaultOverlayTitleMode;

	/// <summary>Gets the result of the default button.</summary>
	public MessageBoxResult? DefaultResult { get; private set; }

	/// <summary>Gets areas where system-drawn window decorations, such as title bar, maximize and minimize buttons, and so on, are expected to be rendered while using dialog mode.</summary>
	public ChromedDecorations? DialogChromedDecorations { get; private set; }

	/// <summary>Gets collapsed header text about the expanded information to show in a checkbox.</summary>
	public string? ExpandedInformationCollapsedHeaderText { get; private set; }

	/// <summary>Gets clipboard text to show for the bound <see cref="UserPromptControl.ExpandedInformationContent" /> when the user selects the clipboard option.</summary>
	public string? ExpandedInformationContentClipboardText { get; private set; }

	/// <summary>Gets a template that defines the visual representation of the <see cref="UserPromptControl.ExpandedInformationContent" />.</summary>
	public IDataTemplate? ExpandedInformationContentTemplate { get; private set; }

	/// <summary>Gets expanded header text about the expanded information to show in a checkbox.</summary>
	public string? ExpandedInformationExpandedHeaderText { get; private set; }

	/// <summary>Gets the title used when no other title can be resolved.</summary>
	public static string? FallbackTitle => fallbackTitle;

	/// <summary>Gets clipboard text to show for the bound <see cref="UserPromptControl.Footer" /> when the user selects the clipboard option.</summary>
	public string? FooterClipboardText { get; private set; }

	/// <summary>Gets a template that defines the visual representation of the <see cref="UserPromptControl.Footer" />.</summary>
	public IDataTemplate? FooterTemplate { get; private set; }

	/// <summary>Gets the icon displayed to the left of the <see cref="UserPromptControl.Footer" />.</summary>
	public object? FooterIcon { get; private set; }

	/// <summary>Gets a template that defines the visual representation of the <see cref="FooterIcon" />.</summary>
	public IDataTemplate? FooterIconTemplate { get; private set; }

	/// <summary>Gets the background color that renders behind the <see cref="UserPromptControl.Header" />.</summary>
	public IBrush? HeaderBackground { get; private set; }

	/// <summary>Gets the color that renders the border of the <see cref="UserPromptControl.Header" />.</summary>
	public IBrush? HeaderBorderBrush { get; private set; }

	/// <summary>Gets the thickness of the border of the <see cref="UserPromptControl.Header" />.</summary>
	public Thickness? HeaderBorderThickness { get; private set; }

	/// <summary>Gets clipboard text to show for the bound <see cref="UserPromptControl.Header" /> when the user selects the clipboard option.</summary>
	public string? HeaderClipboardText { get; private set; }

	/// <summary>Gets the font size of the <see cref="UserPromptControl.Header" />.</summary>
	public double? HeaderFontSize { get; private set; }

	/// <summary>Gets the color that renders the foreground of the <see cref="UserPromptControl.Header" />.</summary>
	public IBrush? HeaderForeground { get; private set; }

	/// <summary>Gets a template that defines the visual representation of the <see cref="UserPromptControl.Header" />.</summary>
	public IDataTemplate? HeaderTemplate { get; private set; }

	/// <summary>Gets the command to invoke when the user selects a button with a result of <see cref="MessageBoxResult.Help">MessageBoxResult.Help</see>.</summary>
	public ICommand? HelpCommand { get; private set; }

	/// <summary>Gets the parameter to pass to the <see cref="HelpCommand"/>.</summary>
	public object? HelpCommandParameter { get; private set; }

	/// <summary>Gets how the content is horizontally aligned inside the control.</summary>
	public HorizontalAlignment? HorizontalContentAlignment { get; private set; }

	/// <summary>Gets visibility of the horizontal scroll bar of the control.</summary>
	public ScrollBarVisibility? HorizontalScrollBarVisibility { get; private set; }

	/// <summary>Gets the control instance that is built.</summary>
	public UserPromptControl? Instance { get; private set; }

	/// <summary>Gets whether the checkbox content is checked.</summary>
	public bool? IsChecked { get; private set; }

	/// <summary>Gets whether the additional expanded information is initially expanded.</summary>
	public bool? IsExpanded { get; private set; }

	/// <summary>Gets how an optional title of an overlay should be set.</summary>
	public UserPromptOverlayTitleMode? OverlayTitleMode { get; private set; }

	/// <summary>Gets the owner which owns the new user prompt window(s).
	/// If this is not explicitly configured, an attempt will be made to retrieve the main <c>TopLevel</c>.</summary>
	public TopLevel? Owner { get; private set; }

	/// <summary>Gets the requested display mode of the user prompt (which may not be the actual display mode used).</summary>
	public UserPromptDisplayMode? RequestedDisplayMode { get; private set; }

	/// <summary>Gets one or more of the <see cref="MessageBoxButtons"/> values that indicate which standard buttons to include.</summary>
	public MessageBoxButtons? StandardButtons { get; private set; }

	/// <summary>Gets the standard icon to indicate the purpose of the control.</summary>
	public MessageBoxImage? StandardStatusIcon { get; private set; }

	/// <summary>Gets the icon that represents the purpose of the control.</summary>
	public object? StatusIcon { get; private set; }

	/// <summary>Gets a template that defines the visual representation of the <see cref="StatusIcon" />.</summary>
	public IDataTemplate? StatusIconTemplate { get; private set; }

	/// <summary>Gets the optional title to display on a dialog window or overlay.</summary>
	/// <remarks>
	/// If <see langword="null"/> or empty, the title of the <see cref="StandardStatusIcon"/>, the <see cref="FallbackTitle"/>
	/// or the entry assembly's title is used, as applicable.
	/// </remarks>
	public string? Title { get; private set; }

	/// <summary>Gets how the content is vertically aligned inside the control.</summary>
	public VerticalAlignment? VerticalContentAlignment { get; private set; }

	/// <summary>Gets visibility of the vertical scroll bar of the control.</summary>
	public ScrollBarVisibility? VerticalScrollBarVisibility { get; private set; }

	/// <summary>Gets the initial position of the dialog window.
	/// <note type="implement">Overlays do not support this setting.</note></summary>
	public WindowStartupLocation? WindowStartupLocation { get; private set; }
}
