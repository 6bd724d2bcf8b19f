using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Data;

namespace ExampleApp.Views;

/// <summary>The example's view of its items as the Bars controls take it (the gallery's styles, the backstage's recent documents): grouped by
/// the name each item is given, the groups in the order of the names listed (else as they first come), filtered by the predicate a control sets.</summary>
public sealed class GroupedCollectionView<T>(IEnumerable<T> items, Func<T, string> groupName, params string[] groupOrder) : ICollectionView
{
    private readonly List<T> items = items.ToList();

    public Predicate<object>? Filter { get; set; }

    public bool HasFilter => Filter is not null;

    public bool HasGroups => true;

    public IEnumerable<ICollectionViewGroup> Groups
        => Visible.GroupBy(groupName).OrderBy(g => Array.IndexOf(groupOrder, g.Key)).Select(g => new Group(g.Key, g.ToList()));

    private IEnumerable<T> Visible => items.Where(i => Filter?.Invoke(i!) ?? true);

    public IEnumerator GetEnumerator() => Visible.GetEnumerator();

    public IEnumerable<string> GetGroupNames(bool includeFilteredItems) => (includeFilteredItems ? items : Visible).Select(groupName).Distinct();

    /// <summary>The view groups and filters its items as it is enumerated, so there is nothing to recompute.</summary>
    public void Refresh() { }

    public string? ResolveGroupName(object item) => item is T value ? groupName(value) : null;

    /// <summary>A group; its header shows its name.</summary>
    private sealed record Group(string Name, IEnumerable Items) : ICollectionViewGroup
    {
        public override string ToString() => Name;
    }
}
