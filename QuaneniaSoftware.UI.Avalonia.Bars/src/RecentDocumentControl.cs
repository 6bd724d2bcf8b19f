using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using QuaneniaSoftware.Properties.Bars;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Displays a ribbon's recent documents.
/// </summary>
public partial class RecentDocumentControl : ItemsControl {
	/// <summary>Identifies the <see cref="AllowGrouping"/> avalonia property.</summary>
	public readonly static StyledProperty<bool> AllowGroupingProperty = AvaloniaProperty.Register<RecentDocumentControl, bool>("AllowGrouping", defaultValue: true);
	/// <summary>Identifies the <see cref="DateTimeColumnText"/> avalonia property.</summary>
	public readonly static StyledProperty<string> DateTimeColumnTextProperty = AvaloniaProperty.Register<RecentDocumentControl, string>("DateTimeColumnText", SR.GetString(SRName.UIRecentDocumentControlDateTimeColumnText));
	/// <summary>
	/// Identifies the <see cref="GroupContainerTheme"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<ControlTheme> GroupContainerThemeProperty = AvaloniaProperty.Register<RecentDocumentControl, ControlTheme>("GroupContainerTheme");
	/// <summary>
	/// Identifies the <see cref="GroupHeaderTemplate"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<IDataTemplate> GroupHeaderTemplateProperty = AvaloniaProperty.Register<RecentDocumentControl, IDataTemplate>("GroupHeaderTemplate");
	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<string> KeyTipTextProperty = AvaloniaProperty.Register<RecentDocumentControl, string>("KeyTipText", "R", validate: KeyTipService.ValidateKeyTipTextPropertyValue);
	/// <summary>Identifies the <see cref="MaxDocumentCount"/> avalonia property.</summary>
	public readonly static StyledProperty<int> MaxDocumentCountProperty = AvaloniaProperty.Register<RecentDocumentControl, int>("MaxDocumentCount", 16);
	/// <summary>Identifies the <see cref="NameColumnText"/> avalonia property.</summary>
	public readonly static StyledProperty<string> NameColumnTextProperty = AvaloniaProperty.Register<RecentDocumentControl, string>("NameColumnText", SR.GetString(SRName.UIRecentDocumentControlNameColumnText));
	/// <summary>
	/// Identifies the <see cref="OpenCommand"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<ICommand?> OpenCommandProperty = AvaloniaProperty.Register<RecentDocumentControl, ICommand?>("OpenCommand");
	/// <summary>
	/// Identifies the <see cref="RecentDocumentTheme"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<ControlTheme> RecentDocumentThemeProperty = AvaloniaProperty.Register<RecentDocumentControl, ControlTheme>("RecentDocumentTheme");
	/// <summary>
	/// Identifies the <see cref="UseLargeSize"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<bool> UseLargeSizeProperty = AvaloniaProperty.Register<RecentDocumentControl, bool>("UseLargeSize", true);

	/// <summary>
	/// Initializes static members of the <see cref="RecentDocumentControl"/> class.
	/// </summary>
	static RecentDocumentControl() {
		ItemsSourceProperty.OverrideMetadata<RecentDocumentControl>(new StyledPropertyMetadata<System.Collections.IEnumerable?>(coerce: (o, v) => ((RecentDocumentControl)o).CoerceItemsSource(v)));
		AllowGroupingProperty.Changed.AddClassHandler<RecentDocumentControl>((x, _) => x.OnAllowGroupingChanged());
		KeyTipTextProperty.Changed.AddClassHandler<RecentDocumentControl>((x, _) => x.OnKeyTipTextChanged());
		MaxDocumentCountProperty.Changed.AddClassHandler<RecentDocumentControl>((x, _) => x.OnMaxDocumentCountChanged());
		OpenCommandProperty.Changed.AddClassHandler<RecentDocumentControl>((x, _) => x.OnOpenCommandChanged());
	}
}
