using System;
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

/// <summary>
/// Represents a button for a single recent document.
/// </summary>
public partial class RecentDocumentItem : Button {
	/// <summary>
	/// Identifies the <see cref="Description"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<string?> DescriptionProperty = AvaloniaProperty.Register<RecentDocumentItem, string?>("Description");
	/// <summary>
	/// Identifies the <see cref="DocumentName"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<string?> DocumentNameProperty = AvaloniaProperty.Register<RecentDocumentItem, string?>("DocumentName", coerce: OnCoerceDocumentName);
	/// <summary>
	/// Identifies the <see cref="IsPinned"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<bool> IsPinnedProperty = AvaloniaProperty.Register<RecentDocumentItem, bool>("IsPinned");
	/// <summary>
	/// Identifies the <see cref="KeyTipText"/> avalonia property.
	/// </summary>
	public readonly static new StyledProperty<string> KeyTipTextProperty = KeyTipService.KeyTipTextProperty.AddOwner<RecentDocumentItem>();
	/// <summary>
	/// Identifies the <see cref="LargeIcon"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<object?> LargeIconProperty = AvaloniaProperty.Register<RecentDocumentItem, object?>("LargeIcon");
	/// <summary>
	/// Identifies the <see cref="LastOpenedDateTime"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<DateTime> LastOpenedDateTimeProperty = AvaloniaProperty.Register<RecentDocumentItem, DateTime>("LastOpenedDateTime", DateTime.Now);
	/// <summary>
	/// Identifies the <see cref="Location"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<Uri?> LocationProperty = AvaloniaProperty.Register<RecentDocumentItem, Uri?>("Location");
	/// <summary>
	/// Identifies the <see cref="PinButtonTheme"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<ControlTheme> PinButtonThemeProperty = AvaloniaProperty.Register<RecentDocumentItem, ControlTheme>("PinButtonTheme");
	/// <summary>
	/// Identifies the <see cref="SmallIcon"/> avalonia property.
	/// </summary>
	public readonly static StyledProperty<object?> SmallIconProperty = AvaloniaProperty.Register<RecentDocumentItem, object?>("SmallIcon");

	/// <summary>
	/// Initializes static members of the <see cref="RecentDocumentItem"/> class.
	/// </summary>
	static RecentDocumentItem() {
		LocationProperty.Changed.AddClassHandler<RecentDocumentItem>((x, e) => x.CoerceValue(DocumentNameProperty));
		KeyTipService.KeyTipInvokedEvent.AddClassHandler<RecentDocumentItem>((x, e) => x.OnKeyTipInvoked(e));
		KeyTipService.KeyTipOpeningEvent.AddClassHandler<RecentDocumentItem>((x, e) => x.OnKeyTipOpening(e));
	}

	/// <summary>
	/// Coerces the document name, deriving it from the location when no name is set.
	/// </summary>
	/// <param name="obj">The object whose value is coerced.</param>
	/// <param name="value">The value to coerce.</param>
	/// <returns>The coerced value.</returns>
	private static string? OnCoerceDocumentName(AvaloniaObject obj, string? value) {
		var item = obj as RecentDocumentItem;
		if (item != null && value == null) {
			try {
				var location = item.Location;
				if (location != null) {
					if (location.IsAbsoluteUri)
						return Path.GetFileName(location.LocalPath);
					return location.ToString();
				}
			}
			catch (ArgumentException) { }
			catch (InvalidOperationException) { }
		}
		return value;
	}
}
