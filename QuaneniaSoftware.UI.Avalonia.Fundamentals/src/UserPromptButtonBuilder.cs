namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System;
using System.Windows.Input;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Data;
using global::Avalonia.Styling;

/// <summary>
/// Represents a class that builds a dialog prompt button.
/// </summary>
public sealed class UserPromptButtonBuilder {
	
  private Func<Button>? instanceFactory;
	private Func<Button, object?>? contentFactory;
	private string? classes;
	private ICommand? command;
	private object? commandParameter;
	private string? contentClipboardText;
	private bool? isCancel;
	private bool? isDefault;
	private Button? instance;
	private MessageBoxResult result;
	private Action<UserPromptButtonBuilder?> onAfterBuildHandler = _ => { };
	private Action<UserPromptButtonBuilder?> onBeforeBuildHandler = _ => { };
	private ControlTheme? theme;
	private UserPromptButtonBuilder() { }

	/// <summary>
	/// Configures a new <see cref="UserPromptButtonBuilder"/> with a default <see cref="Button"/> instance.
	/// </summary>
	/// <returns>The <see cref="UserPromptButtonBuilder"/> that was configured.</returns>
	public static UserPromptButtonBuilder Configure() {
		return Configure<Button>();
	}

	/// <summary>
	/// Configures a new <see cref="UserPromptButtonBuilder"/> with the specified type of <see cref="Button"/> instance to create.
	/// </summary>
	/// <typeparam name="TButton">The type of <see cref="Button"/> instance to create.</typeparam>
	/// <returns>The <see cref="UserPromptButtonBuilder"/> that was configured.</returns>
	public static UserPromptButtonBuilder Configure<TButton>() where TButton : Button, new() {
		return new UserPromptButtonBuilder {
			instanceFactory = static () => new TButton(),
		};
	}

	/// <summary>
	/// Gets the action to perform after building the instance.
	/// </summary>
	private Action<UserPromptButtonBuilder?> OnAfterBuildHandler
		=> this.onAfterBuildHandler;
	/// <summary>
	/// Gets the action to perform before building the instance.
	/// </summary>
	private Action<UserPromptButtonBuilder?> OnBeforeBuildHandler
		=> this.onBeforeBuildHandler;

	/// <summary>
	/// Gets the logger.
	/// </summary>
	private static readonly QuaneniaSoftware.Logging.Logger? logger = QuaneniaSoftware.Logging.LoggerFactory.DefaultInstance?.CreateLogger<UserPromptButtonBuilder>();
	private Func<Button, object?>? ContentFactory
		=> this.contentFactory;

	/// <summary>
	/// Builds the specified <see cref="Button"/> instance.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <returns>The specified built <see cref="Button"/> instance.</returns>
	public Button Build(UserPromptBuilder parent) {
		using var __methodScope = logger?.BeginScope();

		// ----- GUARDS -----
		if (parent is null) {
			throw new ArgumentNullException(nameof(parent));
		}

		// ----- ASSIGN -----
		this.Instance = this.instanceFactory!();

		// ----- BUILD -----
		this.OnBeforeBuildHandler(this);

		// Create content
		var content = this.ContentFactory?.Invoke(this.Instance);

		// Set content clipboard text to the standard text
		var localContentClipboardText = this.ContentClipboardText;

		// Populate content from result (if no content was provided)
		var isContentFactoryNull = false;
		var isContentClipboardTextNull = false;
		if (content is null && this.Instance.Content is null) {
			isContentFactoryNull = true;
			content = this.Result.ToUIButtonText();
		}

		// Create an AccessText as this is intended to be a userprompt
		if (content is string text) {
			// Create content as an AccessText (which enables standard hotkeys and other interactions
			content = new AccessText { Text = text };

			// Populate content clipboard text from text if it wasn't set
			if (localContentClipboardText is null) {
				isContentClipboardTextNull = true;

				// Remove any text markup (i.e. AccessText, specifically)
				localContentClipboardText = text.Replace("__", "<<ESCAPED>>").Replace("_", string.Empty).Replace("<<ESCAPED>>", "_");
			}
		}

		// Set content (if any was passed)
		if (content is not null) {
			if (isContentFactoryNull) {
				this.SetValue(ContentControl.ContentProperty, content);
			}
			else {
				this.Instance.Content = content;
			}
		}

		// Set content clipboard text (if any was passed/determined)
		if (localContentClipboardText is not null) {
			if (isContentClipboardTextNull) {
				this.SetValue(UserPromptControl.ButtonClipboardTextProperty, localContentClipboardText);
			}
			else {
				UserPromptControl.SetButtonClipboardText(this.Instance, localContentClipboardText);
			}
		}

		// Set IsCancel&IsDefault
		if (this.IsCancel is not null) {
			this.Instance.IsCancel = this.IsCancel.Value;
		}
		if (this.IsDefault is not null) {
			this.Instance.IsDefault = this.IsDefault.Value;
		}

		// Command&CommandParamater
		if (this.Command is not null) {
			this.Instance.Command = this.Command;
			if (this.CommandParameter is not null) {
				this.Instance.CommandParameter = this.CommandParameter;
			}
		}

		// Add classes
		var instanceClasses = this.Instance!.Classes;
		instanceClasses.Add($"buttonresult-{this.Result.ToString().ToLowerInvariant()}"); // e.g., buttonresult-yes
		if (!string.IsNullOrWhiteSpace(this.Classes)) {
			instanceClasses.AddRange(this.Classes!.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}

		// Set theme (if provided instead of implicit)
		if (this.Theme is not null) {
			this.Instance.Theme = this.Theme;
		}

		// Set buttonresult, so parent has visibility into it later
		UserPromptControl.SetButtonResult(this.Instance, this.Result);

		this.OnAfterBuildHandler(this);
		return this.Instance;
	}

	/// <summary>
	/// Gets the button styles.
	/// </summary>
	public string? Classes
		=> this.classes;
	/// <summary>
	/// Gets the command, if any.
	/// </summary>
	public ICommand? Command {
		get => this.command;
		private set => this.command = value;
	}

	/// <summary>
	/// Gets the command parameter, if any.
	/// </summary>
	public object? CommandParameter {
		get => this.commandParameter;
		private set => this.commandParameter = value;
	}

	/// <summary>
	/// Gets the text to use as the clipboard content, if any.
	/// </summary>
	public string? ContentClipboardText
		=> this.contentClipboardText;

	/// <summary>
	/// Gets the button has a true <see cref="Button.IsCancel"/> value specified.
	/// </summary>
	public bool? IsCancel
		=> this.isCancel;
	/// <summary>
	/// Gets the button has a true <see cref="Button.IsDefault"/> value specified.
	/// </summary>
	public bool? IsDefault
		=> this.isDefault;

	/// <summary>
	/// Gets the instance that is built.
	/// </summary>
	public Button Instance {
		get => this.instance!;
		private set => this.instance = value;
	}

	/// <summary>
	/// Gets the resulting value of the prompt.
	/// </summary>
	public MessageBoxResult Result {
		get => this.result;
		private set => this.result = value;
	}

	/// <summary>
	/// Gets the theme to use on the generated button, if any.
	/// </summary>
	public ControlTheme? Theme
		=> this.theme;

	/// <summary>
	/// Sets an action to perform after the button is built.
	/// </summary>
	/// <param name="handler">The action.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder OnAfterBuild(Action<UserPromptButtonBuilder?> handler) {
		this.onAfterBuildHandler += handler;
		return this;
	}

	/// <summary>
	/// Sets an action to perform before the button is built.
	/// </summary>
	/// <param name="handler">The action.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder OnBeforeBuild(Action<UserPromptButtonBuilder?> handler) {
		this.onBeforeBuildHandler += handler;
		return this;
	}

	/// <summary>
	/// Sets the space-separated classes that are to be added to the button built by this instance.
	/// </summary>
	/// <param name="classes">The classes.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithClasses(string? classes) {
		this.classes = classes;
		return this;
	}

	/// <summary>
	/// Sets the content of the button built by this instance; a string may hold an access key.
	/// </summary>
	/// <param name="content">The content.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithContent(object? content) {
		this.contentFactory = _ => content;
		return this;
	}

	/// <summary>
	/// Sets the text that represents the button built by this instance in clipboard text.
	/// </summary>
	/// <param name="text">The text.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithContentClipboardText(string? text) {
		this.contentClipboardText = text;
		return this;
	}

	/// <summary>
	/// Sets whether the button built by this instance is the cancel button.
	/// </summary>
	/// <param name="isCancel">Whether it is the cancel button.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithIsCancel(bool? isCancel) {
		this.isCancel = isCancel;
		return this;
	}

	/// <summary>
	/// Sets whether the button built by this instance is the default button.
	/// </summary>
	/// <param name="isDefault">Whether it is the default button.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithIsDefault(bool? isDefault) {
		this.isDefault = isDefault;
		return this;
	}

	/// <summary>
	/// Sets the theme of the button built by this instance.
	/// </summary>
	/// <param name="theme">The theme.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithTheme(ControlTheme? theme) {
		this.theme = theme;
		return this;
	}

	/// <summary>
	/// Sets the command that is to be triggered by the button build by this instance.
	/// </summary>
	/// <param name="command">The <see cref="ICommand"/>.</param>
	/// <param name="commandParameter">The <c>object</c> to use as the <see cref="ICommand"/> parameter the button built by this instance.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithCommand(ICommand command, object? commandParameter = null) {
		this.Command = command;
		this.CommandParameter = commandParameter;
		return this;
	}

	/// <summary>
	/// Sets the result that is to be assigned to the button built by this instance.
	/// </summary>
	/// <param name="result">The <see cref="MessageBoxResult"/>.</param>
	/// <returns>The builder instance.</returns>
	public UserPromptButtonBuilder WithResult(MessageBoxResult result) {
		this.Result = result;
		return this;
	}

	/// <summary>
	/// Sets a property value on the built instance with style priority, so it can be overridden.
	/// </summary>
	/// <param name="property">The property to set.</param>
	/// <param name="value">The value to set.</param>
	private void SetValue(AvaloniaProperty property, object? value) {
		this.Instance.SetValue(property, value, BindingPriority.Style);
	}
}
