using System.Linq;
using System.Windows.Input;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RecentDocumentControl {

	/// <summary>Gets or sets whether the documents are grouped into pinned and other documents.</summary>
	public bool AllowGrouping { get => GetValue(AllowGroupingProperty); set => SetValue(AllowGroupingProperty, value); }

	/// <summary>Gets or sets the heading of the date column.</summary>
	public string DateTimeColumnText { get => GetValue(DateTimeColumnTextProperty); set => SetValue(DateTimeColumnTextProperty, value); }

	/// <summary>Gets or sets the key tip text of the list.</summary>
	public string KeyTipText { get => GetValue(KeyTipTextProperty); set => SetValue(KeyTipTextProperty, value); }

	/// <summary>Gets or sets the maximum number of documents shown.</summary>
	public int MaxDocumentCount { get => GetValue(MaxDocumentCountProperty); set => SetValue(MaxDocumentCountProperty, value); }

	/// <summary>Gets or sets the heading of the name column.</summary>
	public string NameColumnText { get => GetValue(NameColumnTextProperty); set => SetValue(NameColumnTextProperty, value); }

	/// <summary>Gets or sets the command that opens a document, with the document item as parameter.</summary>
	public ICommand? OpenCommand { get => GetValue(OpenCommandProperty); set => SetValue(OpenCommandProperty, value); }

	private void OnAllowGroupingChanged() => this.InvalidateMeasure();

	private void OnKeyTipTextChanged() => KeyTipService.RequestCoerceKeyTipTextPropertyValue(this);

	private void OnMaxDocumentCountChanged() => this.UpdateDocumentVisibility();

	private void OnOpenCommandChanged() {
		foreach (var item in this.GetRealizedContainers().OfType<RecentDocumentItem>())
			item.Command = this.OpenCommand;
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index) {
		base.PrepareContainerForItemOverride(container, item, index);
		if (container is RecentDocumentItem documentItem) {
			documentItem.Command ??= this.OpenCommand;
			documentItem.CommandParameter ??= documentItem;
		}
		this.UpdateDocumentVisibility();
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
