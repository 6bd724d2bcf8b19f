/*
 * Shows the Fundamentals' prompts from buttons and writes each outcome into ResultText: a message
 * box asking a yes, no or cancel question, one custom prompt shown either as a dialog or as an
 * overlay, and the response of a prompt embedded in the markup. The handlers await their prompts,
 * so the text changes only when the awaited call returns.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace ExampleApp.Views;

/// <summary>The example of the Fundamentals (003): a message box, a custom prompt as dialog and as overlay, and an embedded prompt.</summary>
public partial class FundamentalsView : UserControl
{
    public FundamentalsView() => InitializeComponent();

    /// <summary>
    /// The owner is the top level that holds this view, and the awaited result is written as text
    /// whichever button was used.
    /// </summary>
    private async void OnMessageBoxClick(object? sender, RoutedEventArgs e)
    {
        var result = await MessageBox.Show(TopLevel.GetTopLevel(this), "Do you want to save the changes?", "Message box",
            MessageBoxButtons.Yes | MessageBoxButtons.No | MessageBoxButtons.Cancel, MessageBoxImage.Question);
        ResultText.Text = $"Message box: {result}";
    }

    /// <summary>
    /// Both buttons show the same prompt and differ only in the display mode.
    /// </summary>
    private async void OnPromptDialogClick(object? sender, RoutedEventArgs e) => await ShowCustomPrompt(UserPromptDisplayMode.Dialog);

    private async void OnPromptOverlayClick(object? sender, RoutedEventArgs e) => await ShowCustomPrompt(UserPromptDisplayMode.Overlay);

    /// <summary>Shows a prompt with every part configured through the builder, and shows what it returns.</summary>
    internal async Task ShowCustomPrompt(UserPromptDisplayMode displayMode)
    {
        // Captured by the AfterInitialize callback so that the check box can still be read after
        // Show returns; it stays null if the callback never runs, which the null-conditional read
        // below allows for.
        UserPromptControl? prompt = null;
        // Replace is the default button and Cancel the cancel button, which gets a result but no
        // content of its own; the help command only reports that help was asked for.
        var result = await UserPromptBuilder.Configure()
            .WithOwner(TopLevel.GetTopLevel(this))
            .WithDisplayMode(displayMode)
            .WithTitle("Custom prompt")
            .WithHeaderContent("Replace the existing file?")
            .WithContent("A file named \"Report.txt\" already exists in this folder.")
            .WithStatusIcon(MessageBoxImage.Warning)
            .WithCheckBoxContent("_Do this for all files")
            .WithExpandedInformationContent("Existing: 12 KB, changed yesterday.\nNew: 14 KB, changed today.")
            .WithExpandedInformationCollapsedHeaderText("Show details")
            .WithExpandedInformationExpandedHeaderText("Hide details")
            .WithFooterContent("Replaced files cannot be restored.")
            .WithButton(UserPromptButtonBuilder.Configure().WithResult(MessageBoxResult.Yes).WithContent("_Replace").WithIsDefault(true))
            .WithButton(UserPromptButtonBuilder.Configure().WithResult(MessageBoxResult.No).WithContent("_Skip"))
            .WithButton(UserPromptButtonBuilder.Configure().WithResult(MessageBoxResult.Cancel).WithIsCancel(true))
            .WithHelpCommand(new DelegateCommand<object?>(_ => ResultText.Text = "Help was requested.", _ => true))
            .AfterInitialize(builder => prompt = builder.Instance)
            .Show();
        // The result and the check box state come from different places: the awaited result from
        // Show, the check box from the captured prompt instance, which prints as empty when it is
        // null.
        ResultText.Text = $"Custom prompt ({displayMode}): {result}, all files: {prompt?.IsChecked}";
    }

    /// <summary>
    /// Raised by the embedded prompt in the markup; its check box is read from that control, not
    /// from the event arguments.
    /// </summary>
    private void OnInlinePromptResponding(object? sender, UserPromptResponseEventArgs e)
        => ResultText.Text = $"Embedded prompt: {e.Response}, remember: {InlinePrompt.IsChecked}";
}
