// Stand-in for the third-party Ursa ClosableTag (not served on NuGet), written from its caller in part 001
// (a ControlTheme based on the type-keyed theme in Themes/ClosableTag.axaml): a tag that shows its content
// and a PART_CloseButton; the close button removes the tag's item from the TagInput that shows it.
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace Ursa.Controls;

public class ClosableTag : ContentControl
{
    private Button? _closeButton;

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        if (_closeButton is not null)
            _closeButton.Click -= OnCloseClick;
        _closeButton = e.NameScope.Find<Button>("PART_CloseButton");
        if (_closeButton is not null)
            _closeButton.Click += OnCloseClick;
    }

    private void OnCloseClick(object? sender, RoutedEventArgs e) =>
        this.FindAncestorOfType<TagInput>()?.Items.Remove(DataContext);
}
