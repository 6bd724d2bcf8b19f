using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Media;
using QuaneniaSoftware.UI.Avalonia.Data;

namespace ExampleApp.Views;

/// <summary>A text style of the example's style gallery.</summary>
public sealed record TextStyle(string Name, string Category, double FontSize, FontWeight Weight, IBrush Foreground);

/// <summary>The example's view of the text styles, as the galleries use it: grouped by category, filtered by the predicate a gallery sets.</summary>
public sealed class TextStyleCollectionView(IEnumerable<TextStyle> styles) : ICollectionView
{
    private readonly List<TextStyle> styles = styles.ToList();

    public Predicate<object>? Filter { get; set; }

    public bool HasFilter => Filter is not null;

    public bool HasGroups => true;

    public IEnumerable<ICollectionViewGroup> Groups => Visible.GroupBy(s => s.Category).Select(g => new Group(g.Key, g.ToList()));

    private IEnumerable<TextStyle> Visible => styles.Where(s => Filter?.Invoke(s) ?? true);

    public IEnumerator GetEnumerator() => Visible.GetEnumerator();

    public IEnumerable<string> GetGroupNames(bool includeFilteredItems) => (includeFilteredItems ? styles : Visible).Select(s => s.Category).Distinct();

    /// <summary>The filter is applied as the view is enumerated, so there is nothing to recompute.</summary>
    public void Refresh() { }

    public string? ResolveGroupName(object item) => (item as TextStyle)?.Category;

    /// <summary>A category; its header shows its name.</summary>
    private sealed record Group(string Name, IEnumerable Items) : ICollectionViewGroup
    {
        public override string ToString() => Name;
    }
}
