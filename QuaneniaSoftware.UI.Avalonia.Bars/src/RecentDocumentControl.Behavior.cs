using System.Collections;
using System.Linq;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Styling;
using QuaneniaSoftware.UI.Avalonia.Data;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RecentDocumentControl {

	private IEnumerable? originalItemsSource;

	/// <summary>Gets or sets whether the documents are shown in the groups of an <see cref="ICollectionView"/> items source, each under its header.</summary>
	public bool AllowGrouping { get => GetValue(AllowGroupingProperty); set => SetValue(AllowGroupingProperty, value); }

	/// <summary>Gets or sets the heading of the date column.</summary>
	public string DateTimeColumnText { get => GetValue(DateTimeColumnTextProperty); set => SetValue(DateTimeColumnTextProperty, value); }

	/// <summary>Gets or sets the control theme of the containers that head the groups.</summary>
	public ControlTheme GroupContainerTheme { get => GetValue(GroupContainerThemeProperty); set => SetValue(GroupContainerThemeProperty, value); }

	/// <summary>Gets or sets the data template of the group headers.</summary>
	public IDataTemplate GroupHeaderTemplate { get => GetValue(GroupHeaderTemplateProperty); set => SetValue(GroupHeaderTemplateProperty, value); }

	/// <summary>Gets or sets the key tip text of the list.</summary>
	public string KeyTipText { get => GetValue(KeyTipTextProperty); set => SetValue(KeyTipTextProperty, value); }

	/// <summary>Gets or sets the maximum number of documents shown.</summary>
	public int MaxDocumentCount { get => GetValue(MaxDocumentCountProperty); set => SetValue(MaxDocumentCountProperty, value); }

	/// <summary>Gets or sets the heading of the name column.</summary>
	public string NameColumnText { get => GetValue(NameColumnTextProperty); set => SetValue(NameColumnTextProperty, value); }

	/// <summary>Gets or sets the command that opens a document, with the document item as parameter.</summary>
	public ICommand? OpenCommand { get => GetValue(OpenCommandProperty); set => SetValue(OpenCommandProperty, value); }

	/// <summary>Gets or sets the control theme of the document items that the control makes for its items.</summary>
	public ControlTheme RecentDocumentTheme { get => GetValue(RecentDocumentThemeProperty); set => SetValue(RecentDocumentThemeProperty, value); }

	/// <summary>
	/// Shows each group of an <see cref="ICollectionView"/> items source followed by its items, while grouping is allowed.
	/// </summary>
	private IEnumerable? CoerceItemsSource(IEnumerable? value) {
		this.originalItemsSource = value;
		return (this.AllowGrouping && (value is ICollectionView { HasGroups: true } view)) ? view.Groups.SelectMany(g => g.Items.Cast<object>().Prepend(g)).ToList() : value;
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
		=> (item is ICollectionViewGroup) ? new GroupItem() : new RecentDocumentItem();

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
		recycleKey = (item is RecentDocumentItem) ? null : DefaultRecycleKey;
		return item is not RecentDocumentItem;
	}

	private void OnAllowGroupingChanged() => this.CoerceValue(ItemsSourceProperty);

	private void OnKeyTipTextChanged() => KeyTipService.RequestCoerceKeyTipTextPropertyValue(this);

	private void OnMaxDocumentCountChanged() => this.UpdateDocumentVisibility();

	private void OnOpenCommandChanged() {
		foreach (var item in this.GetRealizedContainers().OfType<RecentDocumentItem>())
			item.Command = this.OpenCommand;
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);
		if ((container is GroupItem) && (this.GroupContainerTheme is { } groupContainerTheme))
			container.Theme = groupContainerTheme;
		if (container is RecentDocumentItem documentItem) {
			if (!ReferenceEquals(documentItem, item) && (this.RecentDocumentTheme is { } recentDocumentTheme))
				documentItem.Theme = recentDocumentTheme;
			documentItem.Command ??= this.OpenCommand;
			documentItem.CommandParameter ??= documentItem;
		}
		this.UpdateDocumentVisibility();
	}

	/// <summary>
	/// Groups the documents again, as one of them was pinned or unpinned.
	/// </summary>
	internal void RefreshGroups() {
		if (this.AllowGrouping && (this.originalItemsSource is ICollectionView { HasGroups: true } view)) {
			view.Refresh();
			this.CoerceValue(ItemsSourceProperty);
		}
	}

	/// <summary>
	/// Shows no more than <see cref="MaxDocumentCount"/> documents.
	/// </summary>
	private void UpdateDocumentVisibility() {
		var index = 0;
		foreach (var item in this.GetRealizedContainers().OfType<RecentDocumentItem>())
			item.IsVisible = index++ < this.MaxDocumentCount;
	}
}
