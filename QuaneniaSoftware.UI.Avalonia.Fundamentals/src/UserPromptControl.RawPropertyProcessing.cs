/*
 * Coerce callbacks here derive values the caller left unset. Each clipboard-text property falls
 * back to ToClipboardText of its source content, and empty strings become null. HasAlignedHeader
 * follows the header brushes, and StatusIcon falls back to an image keyed by StandardStatusIcon. A
 * non-null Result first passes through the Responding event, which may replace or cancel it.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls;

using QuaneniaSoftware.Logging;
using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;
using global::Avalonia.Media;
using Media;
using System.Linq;

public partial class UserPromptControl {
		
	/// <summary>
	/// Item texts are joined with three spaces, so buttons with content "OK" and "Cancel" give "OK
	/// Cancel". An item with no text still adds its separator.
	/// </summary>
	private static string? CoerceButtonItemsClipboardText(AvaloniaObject obj, string? buttonItemsClipboardText) {
		if (buttonItemsClipboardText == null) {
			if (obj is UserPromptControl c && c.ButtonItems is { } buttonItems)
				return string.Join("   ", buttonItems.OfType<object>().Select(button => ToClipboardText(button) ?? string.Empty));
		}
		return buttonItemsClipboardText;
	}

	private static string? CoerceCheckBoxContentClipboardText(AvaloniaObject obj, string? checkboxContentClipboardText) {
		if (checkboxContentClipboardText == null && obj is UserPromptControl c)
			return ToClipboardText(c.CheckBoxContent);
		return checkboxContentClipboardText;
	}

	private static string? CoerceContentClipboardText(AvaloniaObject obj, string? contentClipboardText) {
		if (contentClipboardText == null && obj is UserPromptControl c)
			return ToClipboardText(c.Content);
		return contentClipboardText;
	}

	/// <summary>
	/// Strings go through CoerceNullIfEmptyString, so "" becomes null. Every other value, including
	/// null, is returned unchanged.
	/// </summary>
	private static object? CoerceNullIfEmpty(AvaloniaObject obj, object? value) {
		// Treat empty strings as null
		if (value is string s)
			return CoerceNullIfEmptyString(obj, s);
		else
			return value;
	}
	
	private static string? CoerceNullIfEmptyString(AvaloniaObject obj, string? val) {
		return string.IsNullOrEmpty(val) ? null : val;
	}
	
	private static string? CoerceExpandedInformationContentClipboardText(AvaloniaObject obj, string? expandedInformationContentClipboardText) {
		if (expandedInformationContentClipboardText == null && obj is UserPromptControl c)
			return ToClipboardText(c.ExpandedInformationContent);
		return expandedInformationContentClipboardText;
	}
	
	private static string? CoerceFooterClipboardText(AvaloniaObject obj, string? footerClipboardText) {
		if (footerClipboardText == null && obj is UserPromptControl c)
			return ToClipboardText(c.Footer);
		return footerClipboardText;
	}

	/// <summary>
	/// Without a header, the incoming value is kept. With a header, the result is true only when a
	/// background or border brush is set. HeaderForeground changes also call this, but they do not
	/// affect the result.
	/// </summary>
	private static bool CoerceHasAlignedHeader(AvaloniaObject obj, bool baseValue) {
		if (obj is UserPromptControl o && o.HasHeader)
			return o.HeaderBackground != null || o.HeaderBorderBrush != null;
		return baseValue;
	}

	private static string? CoerceHeaderClipboardText(AvaloniaObject obj, string? headerClipboardText) {
		if (headerClipboardText == null && obj is UserPromptControl c)
			return ToClipboardText(c.Header);
		return headerClipboardText;
	}

	/// <summary>
	/// A button tries its attached clipboard text first, then its content converted recursively,
	/// then its result's button text with mnemonics stripped. An AccessText whose text is "_Save"
	/// gives "Save".
	/// </summary>
	private static string? ToClipboardText(object? obj) {
		return obj switch {
			string s => s,
			AccessText a => StripMnemonics(a.Text),
			Button b => GetButtonClipboardText(b) ?? ToClipboardText(b.Content) ?? StripMnemonics(GetButtonResult(b).ToUIButtonText()),
			TextBlock t => t.Text,
			_ => obj?.ToString()
		};
	}

	/// <summary>
	/// A canceled response becomes AvaloniaProperty.UnsetValue instead of the response. Otherwise a
	/// handler may swap in a different response, and that becomes the coerced value. Null results
	/// skip the event.
	/// </summary>
	private static object? CoerceResult(AvaloniaObject obj, object? result) {
		if (result != null && obj is UserPromptControl c) {
			c.OnResponding(ref result, out var isCanceled);
			if (isCanceled)
				return AvaloniaProperty.UnsetValue;
		}
		return result;
	}
	
	private static object? CoerceStatusIcon(AvaloniaObject obj, object? statusIcon) {
		if (statusIcon == null && obj is UserPromptControl c) {
			// Use the image defined for the standard status icon, if any
			var imageKey = c.StandardStatusIcon switch {
				MessageBoxImage.Error => "QuaneniaSharedImageSourceError",
				MessageBoxImage.Information => "QuaneniaSharedImageSourceInformation",
				MessageBoxImage.Question => "QuaneniaSharedImageSourceQuestion",
				MessageBoxImage.Warning => "QuaneniaSharedImageSourceWarning",
				_ => null,
			};
			// Only Error, Information, Question and Warning map to a key. Other values, or a null
			// ImageProvider.Default, leave the icon null.
			if (imageKey != null)
				return ImageProvider.Default?.GetImageSource(imageKey);
			return null;
		}
		return statusIcon;
	}
}
