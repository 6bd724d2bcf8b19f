/*
 * Fills in the button list and close result when the caller leaves them unset. When ButtonItems is
 * null, buttons are built from StandardButtons and each is tagged with its result.
 * CoerceCloseResult reads those tags, so ButtonItems has to be coerced before CloseResult, which
 * is the order CoerceValueLocal and OnStandardButtonsPropertyChanged use.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls;

using global::Avalonia;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Media;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public partial class UserPromptControl {
		
	private static IEnumerable? CoerceButtonItems(AvaloniaObject obj, IEnumerable? itemsObj) {
		if (itemsObj == null && obj is UserPromptControl o) {
			var defaultButtons = UserPromptExtensions.ToResults(o.StandardButtons).ToList();
			// Starts at -1 and is raised before each use, so the first button sees 0. The ToList
			// below runs the lambda once per button, so the count cannot drift on a later
			// enumeration.
			var index = -1;
			return defaultButtons.Select(result => {
				var button = new Button();
				SetButtonResult(button, result);
				index++;
				button.Classes.Add("buttonresult-" + result.ToString().ToLowerInvariant());
				// Default classes go to the first button while DefaultResult is unset, or else to
				// the button whose result equals DefaultResult. They are never added when there is
				// only one button.
				if (((index == 0 && o.DefaultResult == default) || (result == o.DefaultResult && result != default)) && defaultButtons.Count>1)
					if (o.DefaultButtonClasses is { } classes)
						button.Classes.AddRange(classes.Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));

				// Help buttons copy the current command, which is why help-command changes
				// re-coerce ButtonItems.
				if (result == MessageBoxResult.Help) {
					button.Command = o.HelpCommand;
					button.CommandParameter = o.HelpCommandParameter;
				}

				global::Avalonia.Automation.AutomationProperties.SetAutomationId(button, result.ToString());
				return button;
			}).ToList();
		}
		return itemsObj;
	}

	private static MessageBoxResult? CoerceCloseResult(AvaloniaObject obj, MessageBoxResult? resultObj) {
		if (resultObj == null && obj is UserPromptControl c) {
			var buttons = c.ButtonItems?.OfType<Button>() ?? Enumerable.Empty<Button>();
			// Help is dropped, so a single other button plus Help still counts as exactly one
			// result.
			var results = buttons.Where(button => button != null).Select(button => GetButtonResult(button)).Where(cancelResult => cancelResult != MessageBoxResult.Help).ToArray();

			// If there is exactly one result, default to that result
			if (results.Length == 1)
				return results[0];

			// Prefer Cancel or Close
			foreach (var result in results) {
				// The first Cancel or Close wins. Ignore wins only when the set is exactly Abort,
				// Retry and Ignore. Any other set leaves the value null.
				if (result == MessageBoxResult.Cancel || result == MessageBoxResult.Close)
					return result;
				else if (result == MessageBoxResult.Ignore && results.Length == 3 && results.Contains(MessageBoxResult.Abort) && results.Contains(MessageBoxResult.Retry))
					return result;
			}
		}
		return resultObj;
	}
}
