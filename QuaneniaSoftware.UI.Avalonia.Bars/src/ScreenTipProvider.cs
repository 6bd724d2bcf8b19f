/*
 * Builds ScreenTip objects for elements and decides whether a tooltip may show.
 * CreateScreenTipUsingContent turns plain tooltip content into a ScreenTip. It uses the element's
 * ScreenTipHeader, or else its label-derived title, with any input gesture text appended.
 * IsToolTipEnabled suppresses tips while the element's own popup or submenu is open. It also
 * suppresses a tip whose header only repeats the visible label. Both paths build the gesture
 * suffix through GetInputGestureString, so the text they compare matches.
 */
using System;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;
using Avalonia;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars
{
	internal class ScreenTipProvider
	{
		/// <summary>
		/// Returns the gesture wrapped for appending, such as " (Ctrl+S)" from "Ctrl+S ". It
		/// returns null when gesture text is hidden for the element or trims to empty.
		/// </summary>
		private static string? GetInputGestureString(AvaloniaObject element)
		{
			if (BarControlService.GetIsInputGestureTextVisible(element))
			{
				string text = BarControlService.Current.InputGestureDisplayStringProvider.GetDisplayString(element);
				if (text != null)
				{
					text = text.Trim();
					if (!string.IsNullOrEmpty(text))
					{
						return " (" + text + ")";
					}
				}
			}
			return null;
		}

		public virtual ScreenTip? CreateScreenTipUsingContent(AvaloniaObject element, object? screenTipContent)
		{
			string? pText1;
			// Whitespace-only string content counts as no content, so a blank Tip cannot by itself
			// produce a screen tip.
			if ((pText1 = (screenTipContent as string)) != null && string.IsNullOrWhiteSpace(pText1))
			{
				screenTipContent = null;
			}
			bool pAppendInputGestureStringToTextHeaderIfNecessary = false;
			bool wasLabelUsed = false;
			object? header = ScreenTipService.GetScreenTipHeader(element);
			if (header == null)
			{
				wasLabelUsed = true;
				header = BarControlService.CoerceTitleFromLabel(element);
			}
			if (header is string text)
			{
				text = text.Trim();
				header = (string.IsNullOrEmpty(text) ? null : text);
				if (header != null)
				{
					string? inputGestureString = GetInputGestureString(element);
					if (!string.IsNullOrWhiteSpace(inputGestureString))
					{
						pAppendInputGestureStringToTextHeaderIfNecessary = true;
						header = ((header != null) ? header.ToString() : null) + inputGestureString;
					}
				}
			}
			if (header == null && screenTipContent == null)
			{
				return null;
			}
			// Without content, the header text moves into the content slot when it came from
			// ScreenTipHeader or had a gesture appended. A bare label title with no gesture stays
			// as the header.
			if (screenTipContent == null && header != null && (!wasLabelUsed || pAppendInputGestureStringToTextHeaderIfNecessary))
			{
				screenTipContent = header;
				header = null;
			}
			return new ScreenTip(true)
			{
				Header = header,
				Content = screenTipContent,
				Footer = ScreenTipService.GetScreenTipFooter(element)
			};
		}

		protected virtual bool ElementHasPopupOpen(AvaloniaObject element)
		{
			if (element is BarPopupButtonBase barPopupButtonBase && barPopupButtonBase.IsOpen)
			{
				return true;
			}
			if (element is MenuItem menuItem && menuItem.IsSubMenuOpen)
			{
				return true;
			}
			return false;
		}

		public virtual bool IsToolTipEnabled(AvaloniaObject element, object? toolTip)
		{
			if (ElementHasPopupOpen(element))
			{
				return false;
			}
			// A tip that only repeats the visible label plus gesture adds nothing on screen, so it
			// is turned off.
			if (BarControlService.GetIsLabelVisible(element) && toolTip is ScreenTip screenTip)
			{
				string text = BarControlService.CoerceTitleFromLabel(element);
				if (!string.IsNullOrEmpty(text))
				{
					text += GetInputGestureString(element);
				}
				if (screenTip.IsImplicitlyCreatedWithHeaderText(text))
				{
					return false;
				}
			}
			return true;
		}
	}
}
