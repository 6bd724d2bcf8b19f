using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Displays a message with optional buttons and image if the operating system supports a message box.
/// </summary>
public static class MessageBox
{
  /// <summary>
  /// Empty configuration applied to every builder before the call-specific settings below.
  /// </summary>
  private static Action<UserPromptBuilder> DefaultConfigure { get; } = builder =>
  {
  };

  /// <summary>
  /// Wrapping lets long text break onto several lines instead of widening the prompt. The right
  /// margin of 10 keeps the text clear of the right edge.
  /// </summary>
  private static object CreateMessageTextBlock(string text)
    => new TextBlock() { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 10, 0) };

  /// <summary>
  /// Shared by both public overloads. A null owner shows the prompt without an owner.
  /// </summary>
  private static async Task<MessageBoxResult> ShowCore(TopLevel? owner, string messageBoxText,
    string? caption = null, MessageBoxButtons button = MessageBoxButtons.OK,
    MessageBoxImage image = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None,
    Action<UserPromptBuilder>? configure = null)
  {
    // Create builder
    var builder = UserPromptBuilder.Configure();

    // Call generic configure method
    DefaultConfigure.Invoke(builder);

    // Create the user prompt
    return await builder
        .AfterInitialize(configure)
        .WithOwner(owner)
        .WithTitle(caption)
        .WithStatusIcon(image)
        .WithContent(CreateMessageTextBlock(messageBoxText))
        .WithStandardButtons(button)
        .WithDefaultResult(defaultResult)
        .WithAutoSize(true, 400)
        .Show()
      ;
  }

  /// <summary>
  /// Displays a message box with optional buttons and image without an owner using the default instance of <see cref="UserPromptManager"/>.
  /// </summary>
  /// <param name="messageBoxText">The message box text.</param>
  /// <param name="caption">The message box caption.</param>
  /// <param name="button">The message box buttons.</param>
  /// <param name="image">An optional image.</param>
  /// <param name="defaultResult">An optional default result.</param>
  /// <param name="configure">An optional action to configure the <see cref="UserPromptBuilder"/> instance before it is used to create the user prompt.</param>
  /// <returns>The result of displaying the message box.</returns>
  public static Task<MessageBoxResult> Show(string messageBoxText, string? caption = null,
    MessageBoxButtons button = MessageBoxButtons.OK, MessageBoxImage image = MessageBoxImage.None,
    MessageBoxResult defaultResult = MessageBoxResult.None, Action<UserPromptBuilder>? configure = null)
      => ShowCore(null, messageBoxText, caption, button, image, defaultResult, configure);

  /// <summary>
  /// Displays a message box with an owner using the default instance of <see cref="UserPromptManager"/>.
  /// </summary>
  /// <param name="owner">The owner window that owns the displayed message box.</param>
  /// <param name="messageBoxText">The message box text.</param>
  /// <param name="caption">The message box caption.</param>
  /// <param name="button">The message box buttons.</param>
  /// <param name="image">An optional image.</param>
  /// <param name="defaultResult">An optional default result.</param>
  /// <param name="configure">An optional action to configure the <see cref="UserPromptBuilder"/> instance before it is used to create the user prompt.</param>
  /// <returns>The result of displaying the message box.</returns>
  public static Task<MessageBoxResult> Show(TopLevel? owner, string messageBoxText,
    string? caption = null, MessageBoxButtons button = MessageBoxButtons.OK,
    MessageBoxImage image = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None,
    Action<UserPromptBuilder>? configure = null)
      => ShowCore(owner, messageBoxText, caption, button, image, defaultResult, configure);
}
