using System.Linq;
using Avalonia;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class BarSizeSelectionMenuGallery {

	/// <summary>
	/// Initializes a new instance of the <see cref="BarSizeSelectionMenuGallery"/> class.
	/// </summary>
	public BarSizeSelectionMenuGallery() {
		this.UpdateCells();
		this.OnHeadingTextPropertyChanged();
	}

	/// <summary>
	/// Gets or sets the heading text shown while no size is picked.
	/// </summary>
	public string DefaultHeadingText {
		get => this.GetValue(DefaultHeadingTextProperty);
		set => this.SetValue(DefaultHeadingTextProperty, value);
	}

	/// <summary>
	/// Gets the heading text shown above the cells.
	/// </summary>
	public string HeadingText {
		get => this.GetValue(HeadingTextProperty);
		private set => this.SetValue(HeadingTextProperty, value);
	}

	/// <summary>
	/// Gets the number of rows of cells.
	/// </summary>
	public int RowCount => this.GetValue(RowCountProperty);

	/// <summary>
	/// Gets or sets the format of the heading text for a picked size, with the column count as {0} and the row count as {1}.
	/// </summary>
	public string SizeHeadingTextFormat {
		get => this.GetValue(SizeHeadingTextFormatProperty);
		set => this.SetValue(SizeHeadingTextFormatProperty, value);
	}

	private void OnColumnCountPropertyChanged() {
		this.CoerceValue(MaxColumnCountProperty);
		this.CoerceValue(MinColumnCountProperty);
		this.UpdateCells();
	}

	private void OnHeadingTextPropertyChanged() => this.UpdateHighlightedSize();

	/// <inheritdoc/>
	protected override void OnHighlightedItemChanged() {
		this.UpdateHighlightedSize();
		base.OnHighlightedItemChanged();
	}

	/// <summary>
	/// Highlights the cells of the size that the highlighted cell picks, from the first row and column up to that cell, and shows the size in
	/// the heading.
	/// </summary>
	private void UpdateHighlightedSize() {
		var size = this.HighlightedItem as PixelSize?;
		foreach (var container in this.GetRealizedContainers()) {
			var isWithin = (size is { } s) && (container.DataContext is PixelSize cell) && (cell.Width <= s.Width) && (cell.Height <= s.Height);
			container.SetCurrentValue(BarGalleryItem.IsHighlightedProperty, isWithin);
		}
		this.HeadingText = ((size is { } picked) && (this.SizeHeadingTextFormat is { } format))
			? string.Format(format, picked.Width, picked.Height)
			: this.DefaultHeadingText;
	}

	private void OnRowCountPropertyChanged() => this.UpdateCells();

	/// <summary>
	/// Makes a cell for each size from one by one up to <see cref="ColumnCount"/> by <see cref="RowCount"/>, as the columns and rows of a
	/// <see cref="PixelSize"/>.
	/// </summary>
	private void UpdateCells() {
		var columnCount = this.ColumnCount;
		this.ItemsSource = Enumerable.Range(0, columnCount * this.RowCount).Select(i => new PixelSize((i % columnCount) + 1, (i / columnCount) + 1)).ToList();
	}
}
