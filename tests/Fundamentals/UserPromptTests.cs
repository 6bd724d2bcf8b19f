/*
 * Tests for the user prompt: message boxes, dialog windows, builder-made overlays and inline
 * prompts. Each test opens a prompt through one entry point and finds the shown control. It then
 * clicks or presses keys and checks the result the prompt returns. Without a desktop lifetime, a
 * message box and a prompt shown in overlay mode are found in the owner window's overlay manager.
 * A dialog window is found among the owner's owned windows. Before reading layout or clicking, a
 * test runs the dispatcher and a render tick through Shown, so the control is templated and has
 * bounds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Input;
using Xunit;

namespace Tests.Fundamentals;

public class UserPromptTests
{
    /// <summary>
    /// Runs queued UI jobs and forces one render tick so that newly shown controls are templated
    /// and laid out. Then it calls find and throws with the type name when find returns null, so a
    /// missing control fails with a clear message.
    /// </summary>
    private static T Shown<T>(Func<T?> find) where T : class
    {
        Dispatcher.UIThread.RunJobs();
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        return find() ?? throw new InvalidOperationException($"No {typeof(T).Name} is shown.");
    }

    private static void Click(TopLevel topLevel, Control target)
    {
        // Bounds are relative to the parent, so subtracting Position turns the centre into the
        // target's own coordinates. For bounds at (10,20) sized 100×30 this gives (50,15), which
        // is then translated into top-level coordinates. The target must be in the top level's
        // visual tree for the translation to have a value.
        var point = target.TranslatePoint(target.Bounds.Center - target.Bounds.Position, topLevel)!.Value;
        topLevel.MouseDown(point, MouseButton.Left);
        topLevel.MouseUp(point, MouseButton.Left);
    }

    /// <summary>
    /// Single throws unless exactly one generated button carries the requested result.
    /// </summary>
    private static Button ButtonOf(UserPromptControl prompt, MessageBoxResult result)
        => prompt.ButtonItems!.OfType<Button>().Single(b => UserPromptControl.GetButtonResult(b) == result);

    private static Window ShowWindow()
    {
        var window = new Window { Width = 1000, Height = 700 };
        window.Show();
        return window;
    }

    [AvaloniaFact]
    public async Task MessageBoxShowsTheMessageAndReturnsTheClickedButton()
    {
        // Without a desktop lifetime (headless) the message box shows as an overlay of its owner.
        var window = ShowWindow();
        // The returned task completes only when the prompt closes, so it is awaited after the
        // click.
        var shown = MessageBox.Show(window, "Save the changes?", "Saving", MessageBoxButtons.Yes | MessageBoxButtons.No, MessageBoxImage.Question);
        // SingleOrDefault yields null when no prompt overlay exists yet, which makes Shown fail,
        // and it throws if there are two.
        var host = Shown(() => WindowOverlayManager.TryFind(window, out var manager) ? manager.Overlays.OfType<UserPromptOverlayHost>().SingleOrDefault() : null);
        var prompt = (UserPromptControl)host.Content!;

        Assert.Equal("Saving", host.Title);
        Assert.Equal("Save the changes?", ((TextBlock)prompt.Content!).Text);
        Assert.True(prompt.IsStatusIconVisible);
        // The underscore in the caption marks the access key, so the caption is wrapped in
        // AccessText.
        Assert.Equal("_No", Assert.IsType<AccessText>(ButtonOf(prompt, MessageBoxResult.No).Content).Text);

        Click(window, ButtonOf(prompt, MessageBoxResult.No));
        Assert.Equal(MessageBoxResult.No, await shown);
        // Once its only prompt has closed, the window is expected to have no overlay manager left.
        Assert.False(WindowOverlayManager.TryFind(window, out _));
    }

    [AvaloniaFact]
    public async Task PromptWindowReturnsTheClickedButtonCopiesOnCtrlCAndClosesOnEscapeWithTheCloseResult()
    {
        var window = ShowWindow();
        var prompt = new UserPromptControl { Content = "Delete the file?", StandardButtons = MessageBoxButtons.OK | MessageBoxButtons.Cancel };
        var shown = UserPromptWindow.ShowDialog(prompt, new UserPromptWindowOptions { Owner = window, Title = "Deleting" });
        var dialog = Shown(() => window.OwnedWindows.OfType<UserPromptWindow>().SingleOrDefault());
        // The dialog is its own top level, so click coordinates are taken relative to it rather
        // than to the owner.
        Click(dialog, ButtonOf(prompt, MessageBoxResult.OK));
        Assert.Equal(MessageBoxResult.OK, await shown);

        // The second round opens a fresh control and dialog to test the keyboard paths.
        prompt = new UserPromptControl { Content = "Delete the file?", StandardButtons = MessageBoxButtons.OK | MessageBoxButtons.Cancel };
        shown = UserPromptWindow.ShowDialog(prompt, new UserPromptWindowOptions { Owner = window, Title = "Deleting" });
        dialog = Shown(() => window.OwnedWindows.OfType<UserPromptWindow>().SingleOrDefault());
        // Ctrl+C puts a text form of the prompt on the clipboard, with title, content and the
        // button captions.
        dialog.KeyPress(Key.C, RawInputModifiers.Control, PhysicalKey.C, "c");
        var copied = await dialog.Clipboard!.GetTextAsync();
        Assert.Contains("Deleting", copied);
        Assert.Contains("Delete the file?", copied);
        // The button captions are expected on one line, separated by three spaces.
        Assert.Contains("OK   Cancel", copied);

        // Escape answers with CloseResult, which for OK and Cancel is Cancel.
        dialog.KeyPress(Key.Escape, RawInputModifiers.None, PhysicalKey.Escape, null);
        Assert.Equal(MessageBoxResult.Cancel, await shown);
        // An empty OwnedWindows shows that the dialog window actually closed and did not just
        // return a result.
        Assert.Empty(window.OwnedWindows);
    }

    [AvaloniaFact]
    public async Task BuilderOptionsReachThePromptWhichShowsAsOverlayAndClosesOnAButton()
    {
        var window = ShowWindow();
        // The help command can always execute, so the Help button it produces is enabled.
        ICommand help = new DelegateCommand<object?>(_ => { }, _ => true);
        UserPromptControl? prompt = null;
        // AfterInitialize hands out the built control so the test can inspect it. Show returns the
        // task that is awaited after the click.
        var shown = UserPromptBuilder.Configure()
            .WithOwner(window)
            .WithDisplayMode(UserPromptDisplayMode.Overlay)
            .WithHeaderContent("Replace the file?")
            .WithContent("It exists.")
            .WithFooterContent("It cannot be restored.")
            .WithCheckBoxContent("_All files")
            .WithIsChecked(true)
            .WithExpandedInformationContent("12 KB")
            .WithButton(UserPromptButtonBuilder.Configure().WithResult(MessageBoxResult.Yes).WithContent("_Replace").WithIsDefault(true))
            .WithButton(UserPromptButtonBuilder.Configure().WithResult(MessageBoxResult.Cancel).WithIsCancel(true))
            .WithHelpCommand(help, "topic")
            .AfterInitialize(builder => prompt = builder.Instance)
            .Show();

        Assert.True(WindowOverlayManager.TryFind(window, out var manager));
        var host = Assert.IsType<UserPromptOverlayHost>(Assert.Single(manager.Overlays));
        // No title was configured, so the overlay host has none.
        Assert.Null(host.Title);
        Assert.Same(prompt, host.Content);
        Assert.Equal("Replace the file?", prompt!.Header);
        Assert.Equal("It cannot be restored.", prompt.Footer);
        Assert.Equal("_All files", Assert.IsType<AccessText>(prompt.CheckBoxContent).Text);
        Assert.True(prompt.IsChecked);
        // Giving expanded information content is what makes the prompt expandable.
        Assert.True(prompt.CanExpand);
        // Explicit buttons keep the order they were added in, and the button made from the help
        // command comes after them.
        Assert.Equal(new[] { MessageBoxResult.Yes, MessageBoxResult.Cancel, MessageBoxResult.Help },
            prompt.ButtonItems!.OfType<Button>().Select(UserPromptControl.GetButtonResult));
        Assert.Equal("_Replace", Assert.IsType<AccessText>(ButtonOf(prompt, MessageBoxResult.Yes).Content).Text);
        Assert.Same(help, ButtonOf(prompt, MessageBoxResult.Help).Command);
        // WithIsCancel sets CloseResult and WithIsDefault sets DefaultResult.
        Assert.Equal(MessageBoxResult.Cancel, prompt.CloseResult);
        Assert.Equal(MessageBoxResult.Yes, prompt.DefaultResult);

        // ButtonOf itself throws when the button is missing; wrapping it in Shown makes the
        // dispatcher and render tick run first, so the button has bounds to click.
        Click(window, Shown(() => ButtonOf(prompt, MessageBoxResult.Yes)));
        Assert.Equal(MessageBoxResult.Yes, await shown);
        Assert.False(WindowOverlayManager.TryFind(window, out _));
    }

    [AvaloniaFact]
    public void APromptPlacedInTheExampleReportsTheClickedButton()
    {
        var window = new ExampleApp.MainWindow();
        window.Show();
        var view = window.GetVisualDescendants().OfType<ExampleApp.Views.FundamentalsView>().SingleOrDefault();
        // The view exists in the visual tree only when its tab is selected. Otherwise the tab
        // whose content is the view is selected and the lookup waits for it to be templated.
        if (view is null)
        {
            var tabs = window.FindControl<TabControl>("PartsTabs")!;
            tabs.SelectedItem = tabs.Items.OfType<TabItem>().Single(t => t.Content is ExampleApp.Views.FundamentalsView);
            view = Shown(() => window.GetVisualDescendants().OfType<ExampleApp.Views.FundamentalsView>().SingleOrDefault());
        }
        var prompt = view.FindControl<UserPromptControl>("InlinePrompt")!;

        Click(window, Shown(() => ButtonOf(prompt, MessageBoxResult.No)));
        Assert.Equal(MessageBoxResult.No, prompt.Result);
        // The example's result text is built from the prompt's answer and the state it reports
        // after the click.
        Assert.Equal("Embedded prompt: No, remember: False", view.FindControl<TextBlock>("ResultText")!.Text);
    }

    [AvaloniaFact]
    public void StandardButtonsBecomeButtonItemsThatDecideTheCloseResult()
    {
        // The buttons come out as OK then Cancel whatever flags are combined, so the order is
        // fixed by the control and not by the argument.
        var prompt = new UserPromptControl { StandardButtons = MessageBoxButtons.Cancel | MessageBoxButtons.OK };
        var buttons = prompt.ButtonItems!.OfType<Button>().ToList();
        Assert.Equal(new[] { MessageBoxResult.OK, MessageBoxResult.Cancel }, buttons.Select(UserPromptControl.GetButtonResult));
        // OK is the default result here, so besides its result class it carries the accent class.
        Assert.Equal(new[] { "buttonresult-ok", "accent" }, buttons[0].Classes);
        Assert.Equal(new[] { "buttonresult-cancel" }, buttons[1].Classes);
        Assert.Equal(MessageBoxResult.Cancel, prompt.CloseResult);

        // Moving DefaultResult to Cancel moves the accent class to the last button.
        prompt.DefaultResult = MessageBoxResult.Cancel;
        Assert.Contains("accent", prompt.ButtonItems!.OfType<Button>().Last().Classes);

        (MessageBoxButtons Buttons, MessageBoxResult? Close)[] rules =
        [
            (MessageBoxButtons.OK, MessageBoxResult.OK),
            (MessageBoxButtons.Yes | MessageBoxButtons.No, null),
            (MessageBoxButtons.Yes | MessageBoxButtons.No | MessageBoxButtons.Close, MessageBoxResult.Close),
            (MessageBoxButtons.Abort | MessageBoxButtons.Retry | MessageBoxButtons.Ignore, MessageBoxResult.Ignore),
            (MessageBoxButtons.OK | MessageBoxButtons.Help, MessageBoxResult.OK),
        ];
        // Each assignment of StandardButtons recomputes CloseResult. Close wins when present,
        // Cancel before others, a lone OK gives OK, Abort/Retry/Ignore gives Ignore, Help is
        // ignored, and Yes/No alone gives no close result.
        foreach (var (standardButtons, close) in rules)
        {
            prompt.StandardButtons = standardButtons;
            Assert.Equal(close, prompt.CloseResult);
        }

        // A CloseResult set explicitly survives later StandardButtons changes, which would
        // otherwise derive OK here.
        prompt.CloseResult = MessageBoxResult.No;
        prompt.StandardButtons = MessageBoxButtons.OK;
        Assert.Equal(MessageBoxResult.No, prompt.CloseResult);

        // Assigning ButtonItems directly replaces the generated buttons with the given ones.
        prompt.ButtonItems = new[] { new Button() };
        Assert.Single(prompt.ButtonItems.OfType<Button>());
    }

    [AvaloniaFact]
    public void RespondingCanCancelOrReplaceTheResult()
    {
        var prompt = new UserPromptControl();
        var responses = 0;
        prompt.Responding += (_, e) =>
        {
            responses++;
            // Setting Cancel rejects the answer, and replacing Response changes what gets stored.
            if (Equals(e.Response, MessageBoxResult.No)) e.Cancel = true;
            if (Equals(e.Response, MessageBoxResult.Retry)) e.Response = MessageBoxResult.Abort;
        };

        prompt.Result = MessageBoxResult.No;
        // The rejected answer leaves Result unset instead of storing No.
        Assert.Same(AvaloniaProperty.UnsetValue, prompt.Result);
        prompt.Result = MessageBoxResult.Retry;
        // The handler's replacement is stored in place of Retry, and the replacement does not
        // raise Responding again.
        Assert.Equal(MessageBoxResult.Abort, prompt.Result);
        prompt.Result = null;
        // Only No and Retry raised Responding; setting null did not.
        Assert.Equal(2, responses);
    }
}
