using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Data;

namespace ExampleApp.Views;

/// <summary>The example's recent documents, grouped as the backstage's recent document list shows them: the pinned ones first, then by the day they were opened.</summary>
public sealed class RecentDocumentCollectionView(IEnumerable<RecentDocumentItem> documents) : ICollectionView
{
    private readonly List<RecentDocumentItem> documents = documents.ToList();

    public Predicate<object>? Filter { get; set; }

    public bool HasFilter => Filter is not null;

    public bool HasGroups => true;

    public IEnumerable<ICollectionViewGroup> Groups
        => Visible.GroupBy(GroupName).OrderBy(g => Array.IndexOf(GroupNames, g.Key)).Select(g => new Group(g.Key, g.ToList()));

    private static readonly string[] GroupNames = { "Pinned", "Today", "Older" };

    private IEnumerable<RecentDocumentItem> Visible => documents.Where(d => Filter?.Invoke(d) ?? true).OrderByDescending(d => d.LastOpenedDateTime);

    private static string GroupName(RecentDocumentItem document)
        => document.IsPinned ? "Pinned" : document.LastOpenedDateTime.Date == DateTime.Today ? "Today" : "Older";

    public IEnumerator GetEnumerator() => Visible.GetEnumerator();

    public IEnumerable<string> GetGroupNames(bool includeFilteredItems) => (includeFilteredItems ? documents : Visible).Select(GroupName).Distinct();

    /// <summary>The groups are made as the view is enumerated, so there is nothing to recompute.</summary>
    public void Refresh() { }

    public string? ResolveGroupName(object item) => item is RecentDocumentItem document ? GroupName(document) : null;

    /// <summary>A group; its header shows its name.</summary>
    private sealed record Group(string Name, IEnumerable Items) : ICollectionViewGroup
    {
        public override string ToString() => Name;
    }
}
