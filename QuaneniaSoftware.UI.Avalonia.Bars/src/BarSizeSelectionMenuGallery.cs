using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using System.ComponentModel;
using QuaneniaSoftware.Extensions;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a bar button that can present a selection experience for size.
/// </summary>
[TemplatePart(Name = "PART_CellHost", Type = typeof(Control))]
[ToolboxItem(false)]
public partial class BarSizeSelectionMenuGallery : BarMenuGallery {
	/// <summary>
	/// Identifies the <see cref="ColumnCount"/> property.
	/// </summary>
	public static readonly StyledProperty<int> ColumnCountProperty =
		AvaloniaProperty.Register<BarSizeSelectionMenuGallery, int>(nameof(ColumnCount),
			10,
			false,
			BindingMode.OneWay,
			x => x.IsPositive());

	/// <summary>
	/// Identifies the <see cref="DefaultHeadingText"/> property.
	/// </summary>
	public static readonly StyledProperty<string> DefaultHeadingTextProperty =
		AvaloniaProperty.Register<BarSizeSelectionMenuGallery, string>(nameof(DefaultHeadingText),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="HeadingText"/> property.
	/// </summary>
	public static readonly StyledProperty<string> HeadingTextProperty =
		AvaloniaProperty.Register<BarSizeSelectionMenuGallery, string>(nameof(HeadingText),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="SizeHeadingTextFormat"/> property.
	/// </summary>
	public static readonly StyledProperty<string> SizeHeadingTextFormatProperty =
		AvaloniaProperty.Register<BarSizeSelectionMenuGallery, string>(nameof(SizeHeadingTextFormat),
			defaultBindingMode: BindingMode.OneWay);

	/// <summary>
	/// Identifies the <see cref="RowCount"/> property.
	/// </summary>
	public static readonly StyledProperty<int> RowCountProperty =
		AvaloniaProperty.Register<BarSizeSelectionMenuGallery, int>(nameof(RowCount),
			8,
			false,
			BindingMode.OneWay,
			x => x.IsPositive());

	/// <summary>
	/// Initializes static members of the <see cref="BarSizeSelectionMenuGallery"/> class.
	/// </summary>
	static BarSizeSelectionMenuGallery() {
		IsSelectionSupportedProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(false);
		ItemSpacingProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(1);
		MinItemHeightProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(20);
		MinItemWidthProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(20);
		UseAccentedItemBorderProperty.OverrideDefaultValue<BarSizeSelectionMenuGallery>(true);

		// Restrict MaxColumnCount and MinColumnCount to ColumnCount
		MaxColumnCountProperty.OverrideMetadata<BarSizeSelectionMenuGallery>(new StyledPropertyMetadata<int>(defaultValue: 10, defaultBindingMode: BindingMode.Default, coerce: GetColumnCount));
		MinColumnCountProperty.OverrideMetadata<BarSizeSelectionMenuGallery>(new StyledPropertyMetadata<int>(defaultValue: 10, defaultBindingMode: BindingMode.Default, coerce: GetColumnCount));

		// Listen for property changes
		ColumnCountProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, e) => x.OnColumnCountPropertyChanged());
		DefaultHeadingTextProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, e) => x.OnHeadingTextPropertyChanged());
		RowCountProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, e) => x.OnRowCountPropertyChanged());
		SizeHeadingTextFormatProperty.Changed.AddClassHandler<BarSizeSelectionMenuGallery>((x, e) => x.OnHeadingTextPropertyChanged());
	}

	/// <summary>
	/// Returns the column count using a <see cref="AvaloniaObject"/>.
	/// </summary>
	/// <param name="element">The element.</param>
	/// <param name="value">The value.</param>
	private static int GetColumnCount(AvaloniaObject element, int value) {
		return ((BarSizeSelectionMenuGallery)element).ColumnCount;
	}

	/// <summary>
	/// Gets the column count.
	/// </summary>
	/// <value>The column count.</value>
	public int ColumnCount => GetValue(ColumnCountProperty);
}
