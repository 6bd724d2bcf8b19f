/*
 * Checks the Fundamentals controls as the example view shows them: info bar, avatar and avatar
 * group, badge, circular progress bar, segmented bar, settings card and card. Most tests open that
 * view in a 900 by 900 window, drive it with simulated clicks, keys or property changes, and read
 * back template parts, pseudo-classes and the view's result text. A few tests build the controls
 * directly to check their rules with worked values. After each change the tests settle the
 * dispatcher and a render tick before they assert. One test changes the theme definition of the
 * running application and resets it when it ends.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Themes;
using Xunit;

namespace Tests.Fundamentals;

/// <summary>The basic controls of the Fundamentals as the example's <see cref="ExampleApp.Views.FundamentalsControlsView"/> shows them.</summary>
public class ControlTests
{
    private static (Window Window, ExampleApp.Views.FundamentalsControlsView View) ShowView()
    {
        var view = new ExampleApp.Views.FundamentalsControlsView();
        var window = new Window { Width = 900, Height = 900, Content = view };
        window.Show();
        Settle();
        return (window, view);
    }

    /// <summary>
    /// Runs the queued jobs, forces one render timer tick, then runs the jobs that the tick queued,
    /// so work tied to rendering is done before tests assert.
    /// </summary>
    private static void Settle()
    {
        Dispatcher.UIThread.RunJobs();
        AvaloniaHeadlessPlatform.ForceRenderTimerTick();
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Clicks the centre of the target in the top level's coordinates, then settles.
    /// </summary>
    private static void Click(TopLevel topLevel, Control target)
    {
        var point = target.TranslatePoint(new Point(target.Bounds.Width / 2, target.Bounds.Height / 2), topLevel)!.Value;
        topLevel.MouseDown(point, MouseButton.Left);
        topLevel.MouseUp(point, MouseButton.Left);
        Settle();
    }

    /// <summary>
    /// Matches the template part by name and also requires its TemplatedParent to be this control,
    /// so a part with the same name inside a nested templated control is not matched.
    /// </summary>
    private static T Part<T>(TemplatedControl control, string name) where T : Control
        => control.GetVisualDescendants().OfType<T>().Single(c => c.Name == name && c.TemplatedParent == control);

    /// <summary>
    /// The text block in which the view reports the last control event.
    /// </summary>
    private static string Result(ExampleApp.Views.FundamentalsControlsView view) => view.FindControl<TextBlock>("ControlsResultText")!.Text!;

    [AvaloniaFact]
    public void InfoBarShowsTheSeverityIconTextAndActionAndItsCloseButtonClosesIt()
    {
        var (window, view) = ShowView();
        var infoBar = view.FindControl<InfoBar>("SampleInfoBar")!;
        Assert.Equal("Update available", Part<TextBlock>(infoBar, "PART_TitleElement").Text);
        Assert.True(Part<TextBlock>(infoBar, "PART_MessageElement").IsVisible);
        Assert.IsType<Button>(Part<ContentPresenter>(infoBar, "PART_ActionPresenter").Content);
        // Keeps the icon for the Information severity, so the test can see that it is replaced.
        var informationIcon = Assert.IsAssignableFrom<IImage>(Part<ContentPresenter>(infoBar, "PART_IconPresenter").Content);

        infoBar.Severity = InfoBarSeverity.Error;
        Settle();
        // The Error severity shows a different icon and sets the :error pseudo-class.
        Assert.NotSame(informationIcon, Assert.IsAssignableFrom<IImage>(Part<ContentPresenter>(infoBar, "PART_IconPresenter").Content));
        Assert.Contains(":error", infoBar.Classes);

        Click(window, Part<Button>(infoBar, "PART_CloseButton"));
        Assert.False(infoBar.IsOpen);
        Assert.False(infoBar.IsVisible);
        // Closing by the button sets IsOpen to false, hides the bar and makes the view report it.
        Assert.Equal("Info bar: closed.", Result(view));
    }

    [AvaloniaFact]
    public void AClosingHandlerCanKeepTheInfoBarOpen()
    {
        var infoBar = new InfoBar();
        var closed = 0;
        var cancel = true;
        // The handler reads cancel each time the event is raised, so the same subscription first
        // cancels and then allows the close.
        infoBar.Closing += (_, e) => e.Cancel = cancel;
        infoBar.Closed += (_, _) => closed++;

        // A cancelled close puts IsOpen back to true, and Closed is not raised.
        infoBar.IsOpen = false;
        Assert.True(infoBar.IsOpen);
        Assert.Equal(0, closed);

        cancel = false;
        infoBar.IsOpen = false;
        Assert.False(infoBar.IsOpen);
        // Closed is raised once, only for the close that was not cancelled.
        Assert.Equal(1, closed);
    }

    [AvaloniaFact]
    public void AvatarsShowInitialsInAutomaticColoursAndPictures()
    {
        var (_, view) = ShowView();
        var avatar = view.FindControl<Avatar>("SolidAvatar")!;
        // The initials are the avatar's content, and the text presenter in its template shows
        // them.
        Assert.Equal("JS", avatar.Content);
        Assert.Equal("JS", avatar.GetVisualDescendants().OfType<QuaneniaSoftware.UI.Avalonia.Controls.Primitives.AvatarTextPresenter>().Single().Text);
        Assert.Equal(Colors.White, Assert.IsAssignableFrom<ISolidColorBrush>(avatar.Foreground).Color);

        // Of all the avatars in the view, only one has an image as content, and it is drawn by a
        // single Image.
        var picture = view.GetLogicalDescendants().OfType<Avatar>().Single(a => a.Content is IImage);
        Assert.Single(picture.GetVisualDescendants().OfType<Image>());
    }

    [AvaloniaFact]
    public void InitialsAndColoursFollowTheDescriptionAndTheAppearanceKind()
    {
        Assert.Equal(new object?[] { "JS", "JD", "C", "79", null },
            new[] { "John Smith", " jane.doe@example.com", "Cher", "7 of 9", "  " }.Select(d => new Avatar { Description = d }.Content));

        static Color Background(Avatar a) => ((ISolidColorBrush)a.Background!).Color;
        var solid = new Avatar { Description = "John Smith" };
        var again = new Avatar { Description = "John Smith" };
        var pastel = new Avatar { Description = "John Smith", TextAppearanceKind = AvatarTextAppearanceKind.AutomaticPastel };
        // The same description gives the same background, so the automatic colour depends on the
        // description.
        Assert.Equal(Background(solid), Background(again));
        Assert.NotEqual(Background(solid), Background(pastel));
        Assert.NotEqual(Colors.White, ((ISolidColorBrush)pastel.Foreground!).Color);
        Assert.NotEqual(Background(solid), Background(new Avatar { Description = "Ada Lovelace" }));

        // With the Manual appearance kind, the background that was set is kept and not replaced by
        // an automatic colour.
        var manual = new Avatar { Description = "John Smith", TextAppearanceKind = AvatarTextAppearanceKind.Manual, Background = Brushes.Teal };
        Assert.Same(Brushes.Teal, manual.Background);
    }

    [AvaloniaFact]
    public void AvatarGroupShowsTheAvatarsThatDoNotFitInThePopupOfItsOverflowButton()
    {
        var (window, view) = ShowView();
        var group = view.FindControl<AvatarGroup>("PopupGroup")!;
        var button = Part<Avatar>(group, "PART_OverflowButton");
        Assert.True(group.IsOverflowed);
        Assert.True(button.IsVisible);
        // The overflow button shows a plus sign and the count of avatars that did not fit.
        Assert.Equal($"+{group.OverflowedItemCount}", button.Content);

        Click(window, button);
        // After the click, the button's flyout holds the overflow panel with the overflowed
        // avatars as its children.
        var overflowed = Assert.IsType<QuaneniaSoftware.UI.Avalonia.Controls.Primitives.AvatarGroupOverflowPanel>(((Flyout)button.Flyout!).Content).Children;
        Assert.Equal(group.OverflowedItemCount, overflowed.Count);
        Assert.All(overflowed, a => Assert.True(a.IsEffectivelyVisible));
        // The avatars that overflow are the last items of the group, in the same order.
        Assert.Equal(group.Items.Cast<Avatar>().Skip(group.Items.Count - overflowed.Count), overflowed);
    }

    [AvaloniaFact]
    public void PopupOverflowCountsWhatDoesNotFitAndClipOverflowOnlyWhatIsBeyondTheMaximum()
    {
        static AvatarGroup Group(AvatarGroupOverflowKind kind, int count, double width, int maxInlineCount = int.MaxValue)
        {
            var group = new AvatarGroup { OverflowKind = kind, MaxInlineCount = maxInlineCount, OverflowStringFormat = "{0} more", Width = width };
            for (var i = 0; i < count; i++)
                group.Items.Add(new Avatar { Description = $"P {i}" });
            // Each group is shown in a new 600 by 200 window and is settled before it is measured.
            new Window { Width = 600, Height = 200, Content = group }.Show();
            Settle();
            return group;
        }

        // Five avatars of 40 overlapping by 8 take 168 of 200; a sixth would leave no room for the overflow button.
        var popup = Group(AvatarGroupOverflowKind.Popup, 8, 200);
        // With 8 avatars and 5 shown, 3 overflow, and the button formats that count with "{0}
        // more".
        Assert.Equal(3, popup.OverflowedItemCount);
        Assert.Equal("3 more", Part<Avatar>(popup, "PART_OverflowButton").Content);
        Assert.Equal(5, ((Panel)popup.ItemsPanelRoot!).Children.Count);

        // Given room, the overflowed avatars move back out of the overflow panel.
        popup.Width = 400;
        Settle();
        // At a width of 400 all 8 avatars fit, so none overflow and the panel holds all 8 again.
        Assert.Equal(0, popup.OverflowedItemCount);
        Assert.Equal(8, ((Panel)popup.ItemsPanelRoot!).Children.Count);

        // Five avatars take 168 of 200, so all of them fit and no overflow button is needed.
        Assert.Equal(0, Group(AvatarGroupOverflowKind.Popup, 5, 200).OverflowedItemCount);
        // Clip counts no overflow even though 8 avatars cannot fit in 100.
        Assert.Equal(0, Group(AvatarGroupOverflowKind.Clip, 8, 100).OverflowedItemCount);
        // Clip counts only the avatars beyond MaxInlineCount: 5 minus 3 leaves 2.
        Assert.Equal(2, Group(AvatarGroupOverflowKind.Clip, 5, 300, maxInlineCount: 3).OverflowedItemCount);
    }

    [AvaloniaFact]
    public void BadgesShowACountOrADotAndHideWhenInactiveOrTheirElementIsHidden()
    {
        var (window, view) = ShowView();
        var count = view.FindControl<Badge>("CountBadge")!;
        // The badge that is not the count badge is the dot badge.
        var dot = window.GetVisualDescendants().OfType<Badge>().Single(b => b != count);
        Assert.DoesNotContain(":dot", count.Classes);
        Assert.Contains(":dot", dot.Classes);
        Assert.True(count.IsEffectivelyVisible);

        // With animation off, hiding takes effect at once, so the opacity can be read as 0 right
        // away.
        count.IsAnimationEnabled = false;
        view.FindControl<CheckBox>("ShowBadgesBox")!.IsChecked = false;
        Assert.False(count.IsActive);
        Assert.Equal(0, Part<Border>(count, "PART_RootContent").Opacity, 1);
        Assert.Contains(":hide", count.Classes);

        // Hiding the inbox button hides its count badge even when the badges are turned on again.
        // The dot badge is not affected.
        view.FindControl<Button>("InboxButton")!.IsVisible = false;
        view.FindControl<CheckBox>("ShowBadgesBox")!.IsChecked = true;
        Assert.False(count.IsVisible);
        Assert.True(dot.IsVisible);
    }

    [AvaloniaFact]
    public void CircularProgressBarShowsItsValueAsArcAndPercentageOrSpinsWhenIndeterminate()
    {
        var (_, view) = ShowView();
        var ring = view.FindControl<CircularProgressBar>("Ring")!;
        view.FindControl<Slider>("ProgressSlider")!.Value = 25;
        Settle();
        // A value of 25 gives a sweep of 90 degrees, a quarter of the full 360, compared to 3
        // decimals.
        Assert.Equal(90, ring.TemplateSettings.SweepAngle, 3);
        Assert.Contains("25", Part<TextBlock>(ring, "PART_ProgressText").Text);
        Assert.True(Part<TextBlock>(ring, "PART_ProgressText").IsVisible);

        // The view's indeterminate ring shows the spinning indicator and no percentage text.
        var spinner = view.GetLogicalDescendants().OfType<CircularProgressBar>().Single(r => r.IsIndeterminate);
        Assert.Contains(":indeterminate", spinner.Classes);
        Assert.True(Part<Shape>(spinner, "PART_IndeterminateIndicator").IsVisible);
        Assert.False(Part<TextBlock>(spinner, "PART_ProgressText").IsVisible);
    }

    [AvaloniaFact]
    public void SegmentedBarSelectsByClickAndKeyboardMovesItsIndicatorAndScrollsWhenNarrow()
    {
        var (window, view) = ShowView();
        var bar = view.FindControl<SegmentedBar>("PeriodBar")!;
        // With animation off, the selection indicator moves at once, so its size and margin can be
        // read right after the click.
        bar.IsAnimationEnabled = false;
        var month = bar.ContainerFromIndex(2)!;
        Click(window, month);
        Assert.Equal(2, bar.SelectedIndex);
        Assert.Equal("Segmented bar: Month is selected.", Result(view));
        var indicator = Part<ContentPresenter>(bar, "PART_SelectionPresenter");
        // The indicator takes the width and the left offset of the selected container.
        Assert.Equal(month.Bounds.Width, indicator.Width);
        Assert.Equal(month.Bounds.X, indicator.Margin.Left);

        // After the click, Right moves the selection from index 2 to 3.
        window.KeyPress(Key.Right, RawInputModifiers.None, PhysicalKey.ArrowRight, null);
        Settle();
        Assert.Equal(3, bar.SelectedIndex);
        Assert.Contains(":selected", bar.ContainerFromIndex(3)!.Classes);

        var narrow = view.FindControl<SegmentedBar>("NarrowBar")!;
        var first = narrow.ContainerFromIndex(0)!;
        var last = narrow.ContainerFromIndex(narrow.ItemCount - 1)!;
        // The narrow bar scrolls: at first only its start is visible, and selecting the last
        // segment scrolls it into view and the first one out.
        Assert.True(ScrollableOverflowPresenter.IsDescendantVisibleWithin(first));
        Assert.False(ScrollableOverflowPresenter.IsDescendantVisibleWithin(last));
        narrow.SelectedIndex = narrow.ItemCount - 1;
        Settle();
        Assert.True(ScrollableOverflowPresenter.IsDescendantVisibleWithin(last));
        Assert.False(ScrollableOverflowPresenter.IsDescendantVisibleWithin(first));
    }

    [AvaloniaFact]
    public void SettingsCardShowsItsPartsClicksOnlyWhenClickIsOnAndWrapsWhenNarrow()
    {
        var (window, view) = ShowView();
        var card = view.FindControl<SettingsCard>("ClickableCard")!;
        // The second argument names the part that failed.
        foreach (var part in new[] { "PART_HeaderIconPresenter", "PART_HeaderPresenter", "PART_DescriptionPresenter", "PART_ContentPresenter", "PART_ActionIconPresenter" })
            Assert.True(Part<ContentPresenter>(card, part).IsVisible, part);
        Assert.False(card.IsWrapped);
        Click(window, Part<ContentPresenter>(card, "PART_HeaderPresenter"));
        Assert.Equal("Settings card: Notifications was clicked.", Result(view));

        var narrow = view.FindControl<SettingsCard>("NarrowCard")!;
        Assert.False(Part<ContentPresenter>(narrow, "PART_ActionIconPresenter").IsVisible);
        // Clicking the narrow card's header leaves the result text as the first click wrote it.
        Click(window, Part<ContentPresenter>(narrow, "PART_HeaderPresenter"));
        Assert.Equal("Settings card: Notifications was clicked.", Result(view));
        Assert.True(narrow.IsWrapped);
        // When wrapped, the content presenter moves to the second grid row, below the header.
        Assert.Equal(1, Grid.GetRow(Part<ContentPresenter>(narrow, "PART_ContentPresenter")));
    }

    [AvaloniaFact]
    public void SettingsCardWrapsAtOrBelowItsThresholdUnlessWrappingIsSet()
    {
        var card = new SettingsCard { Header = "Language", Content = new ComboBox(), Width = 300 };
        var window = new Window { Width = 800, Height = 200, Content = card };
        window.Show();
        Settle();
        // At a width of 300 the card wraps and gets the :wrapped pseudo-class.
        Assert.True(card.IsWrapped);
        Assert.Contains(":wrapped", card.Classes);

        card.Width = 600;
        Settle();
        Assert.False(card.IsWrapped);
        // A threshold of 600 makes the card at width 600 wrap, since it wraps at or below the
        // threshold.
        card.SetValue(SettingsCard.WrapThresholdProperty, 600.0);
        Assert.True(card.IsWrapped);

        // Setting IsWrapped to false directly keeps the card unwrapped even at width 200.
        card.SetValue(SettingsCard.IsWrappedProperty, false);
        card.Width = 200;
        Settle();
        Assert.False(card.IsWrapped);
    }

    [AvaloniaFact]
    public void TheThemeDefinitionChoosesTheLooksOfBadgesCardsAndSegmentedBars()
    {
        var (_, view) = ShowView();
        var card = view.GetLogicalDescendants().OfType<Card>().Single();
        // Under the default definition the card has a corner radius of 8.
        Assert.Equal(new CornerRadius(8), card.CornerRadius);
        try
        {
            // Choosing kinds in these combo boxes changes the theme definition, and with it the
            // corner radii asserted below.
            view.FindControl<ComboBox>("CardKindBox")!.SelectedItem = CardAppearanceKind.Square;
            view.FindControl<ComboBox>("BadgeKindBox")!.SelectedItem = BadgeAppearanceKind.Round;
            view.FindControl<ComboBox>("SegmentedBarKindBox")!.SelectedItem = SegmentedBarAppearanceKind.Squarish;
            Settle();
            Assert.Equal(new CornerRadius(0), card.CornerRadius);
            Assert.Equal(new CornerRadius(999), view.FindControl<Badge>("CountBadge")!.CornerRadius);
            Assert.Equal(new CornerRadius(2), view.FindControl<SegmentedBar>("PeriodBar")!.CornerRadius);
            // The overflow count of the popup group stays 3 under the new definition.
            Assert.Equal(3, view.FindControl<AvatarGroup>("PopupGroup")!.OverflowedItemCount);
        }
        finally
        {
            // The definition is set on the ModernTheme in the application's styles, so resetting
            // it to null restores the default looks even when an assertion fails.
            Application.Current!.Styles.OfType<ModernTheme>().Single().Definition = null;
        }
    }
}
