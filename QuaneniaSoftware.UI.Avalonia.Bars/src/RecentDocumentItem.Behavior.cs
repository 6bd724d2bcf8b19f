using System;
using Avalonia;
using Avalonia.Input;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class RecentDocumentItem {

	/// <summary>Gets or sets the description, such as the folder of the document.</summary>
	public string? Description { get => GetValue(DescriptionProperty); set => SetValue(DescriptionProperty, value); }

	/// <summary>Gets or sets the name of the document; by default the file name of the <see cref="Location"/>.</summary>
	public string? DocumentName { get => GetValue(DocumentNameProperty); set => SetValue(DocumentNameProperty, value); }

	/// <summary>Gets or sets whether the document is pinned to the list.</summary>
	public bool IsPinned { get => GetValue(IsPinnedProperty); set => SetValue(IsPinnedProperty, value); }

	/// <summary>Gets or sets the key tip text.</summary>
	public string KeyTipText { get => GetValue(KeyTipTextProperty); set => SetValue(KeyTipTextProperty, value); }

	/// <summary>Gets or sets the control theme of the button that pins the document.</summary>
	public ControlTheme PinButtonTheme { get => GetValue(PinButtonThemeProperty); set => SetValue(PinButtonThemeProperty, value); }

	/// <summary>Gets or sets the small icon.</summary>
	public object? SmallIcon { get => GetValue(SmallIconProperty); set => SetValue(SmallIconProperty, value); }

	/// <summary>Gets or sets when the document was last opened.</summary>
	public DateTime LastOpenedDateTime { get => GetValue(LastOpenedDateTimeProperty); set => SetValue(LastOpenedDateTimeProperty, value); }

	/// <summary>Gets or sets the location of the document.</summary>
	public Uri? Location { get => GetValue(LocationProperty); set => SetValue(LocationProperty, value); }

	/// <inheritdoc/>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		// A pinned or unpinned document moves to its group once the pin button is done
		if ((change.Property == IsPinnedProperty) && (this.FindAncestorOfType<RecentDocumentControl>() is { } control))
			Dispatcher.UIThread.Post(control.RefreshGroups);
	}

	/// <summary>
	/// Clicks the item when its key tip is invoked.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipInvoked(KeyTipInvokedEventArgs e) {
		if (e.Source != this)
			return;
		e.Handled = true;
		this.OnClick();
	}

	/// <summary>
	/// Called before the key tip of the item opens.
	/// </summary>
	/// <param name="e">The event data.</param>
	protected virtual void OnKeyTipOpening(KeyTipOpeningEventArgs e) {
	}
}
