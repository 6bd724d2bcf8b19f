/*
 * Hosts the example's RibbonView in a headless window and gives the tests pointer, keyboard and
 * wait helpers. Every input helper ends with Settle, which runs queued dispatcher jobs, lays out
 * the window and runs jobs again, so a test can assert straight after an action. Pointer and key
 * input go to the top level that holds the target or the focused element, which lets popups with
 * their own top level receive it.
 */
using System.Linq;
using System.Threading;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Input;
using Avalonia.Threading;
using ExampleApp.Views;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;

namespace Tests.Bars;

/// <summary>Shows the example's ribbon view and drives it with the pointer and the keyboard, also within its popups.</summary>
internal sealed class RibbonViewDriver
{
    /// <summary>
    /// The window is 500 high, and its width defaults to 1200; it is shown and settled before any
    /// lookup.
    /// </summary>
    public RibbonViewDriver(double width = 1200)
    {
        View = new RibbonView();
        Window = new Window { Content = View, Width = width, Height = 500 };
        Window.Show();
        Settle();
    }

    public RibbonView View { get; }

    public Window Window { get; }

    public string Status => Named<TextBlock>("StatusText").Text!;

    /// <summary>
    /// Finds the control by name within the view; the null-forgiving operator means a missing name
    /// yields null, not an exception.
    /// </summary>
    public T Named<T>(string name) where T : Control => View.FindControl<T>(name)!;

    public void Select(string tabName)
    {
        Named<Ribbon>("MainRibbon").SelectedItem = Named<RibbonTabItem>(tabName);
        Settle();
    }

    /// <summary>
    /// Jobs run before layout so that queued changes reach it, and again after so that work queued
    /// by layout also completes.
    /// </summary>
    public void Settle()
    {
        Dispatcher.UIThread.RunJobs();
        Window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>Pumps the dispatcher for the given time, so that its timers (such as the delay of a live preview) run.</summary>
    public void Wait(int milliseconds)
    {
        // MainLoop pumps the dispatcher until the token cancels after the given time.
        using var timeout = new CancellationTokenSource(milliseconds);
        Dispatcher.UIThread.MainLoop(timeout.Token);
        Settle();
    }

    /// <summary>
    /// Turns fractions of the visual's size into a point in its top level; for example, x = 0.1 on
    /// a 200-wide header is 20 pixels in.
    /// </summary>
    private static (TopLevel Root, Point Point) Locate(Visual visual, double x, double y)
    {
        var root = TopLevel.GetTopLevel(visual)!;
        return (root, visual.TranslatePoint(new Point(visual.Bounds.Width * x, visual.Bounds.Height * y), root)!.Value);
    }

    public void Click(Visual visual, double x = 0.5, double y = 0.5, MouseButton button = MouseButton.Left)
    {
        var (root, point) = Locate(visual, x, y);
        // The move comes first so that hover state is set before the press.
        root.MouseMove(point);
        root.MouseDown(point, button);
        root.MouseUp(point, button);
        Settle();
    }

    public void Hover(Visual visual)
    {
        var (root, point) = Locate(visual, 0.5, 0.5);
        root.MouseMove(point);
        Settle();
    }

    public void Key(Key key, RawInputModifiers modifiers = RawInputModifiers.None)
    {
        // Keys go to the top level of the focused element, falling back to the window when nothing
        // has focus.
        var focused = Window.FocusManager!.GetFocusedElement() as Visual;
        var root = focused is null ? Window : TopLevel.GetTopLevel(focused)!;
        root.KeyPress(key, modifiers);
        root.KeyRelease(key, modifiers);
        Settle();
    }

    public void Type(string text)
    {
        foreach (var character in text)
        {
            // The root is looked up again for each character, because a character can open a popup
            // that takes focus.
            var root = TopLevel.GetTopLevel(Window.FocusManager!.GetFocusedElement() as Visual) ?? Window;
            root.KeyTextInput(character.ToString());
            Settle();
        }
    }

    public IInputElement? Focused => Window.FocusManager!.GetFocusedElement();
}
