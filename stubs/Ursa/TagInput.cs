// Stand-in for the third-party Ursa TagInput (not served on NuGet), written from its callers in part 001:
// a templated control that shows Items through ItemTemplate in PART_ItemsControl and shows PART_Watermark
// while Items is empty.
using System.Collections;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;

namespace Ursa.Controls;

public class TagInput : TemplatedControl
{
    private Visual? _watermark;

    public static readonly StyledProperty<string?> WatermarkProperty =
        AvaloniaProperty.Register<TagInput, string?>(nameof(Watermark));

    public static readonly DirectProperty<TagInput, IList> ItemsProperty =
        AvaloniaProperty.RegisterDirect<TagInput, IList>(nameof(Items), o => o.Items);

    public static readonly StyledProperty<IDataTemplate?> ItemTemplateProperty =
        AvaloniaProperty.Register<TagInput, IDataTemplate?>(nameof(ItemTemplate));

    public TagInput()
    {
        var items = new AvaloniaList<object>();
        items.CollectionChanged += (_, _) => UpdateWatermark();
        Items = items;
    }

    public string? Watermark
    {
        get => GetValue(WatermarkProperty);
        set => SetValue(WatermarkProperty, value);
    }

    public IList Items { get; }

    public IDataTemplate? ItemTemplate
    {
        get => GetValue(ItemTemplateProperty);
        set => SetValue(ItemTemplateProperty, value);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);
        _watermark = e.NameScope.Find<Visual>("PART_Watermark");
        UpdateWatermark();
    }

    private void UpdateWatermark()
    {
        if (_watermark is not null)
            _watermark.IsVisible = Items.Count == 0;
    }
}
