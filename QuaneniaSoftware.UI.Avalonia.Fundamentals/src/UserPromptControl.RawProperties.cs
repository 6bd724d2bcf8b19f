/*
 * Turns the loosely typed Result into a MessageBoxResult, stores command parameters as Result, and
 * decides whether closing is allowed.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls;

using System;
using System.Linq;
using System.Windows.Input;

public partial class UserPromptControl {
	internal MessageBoxResult? ResultResolved {
		get {
			// An enum value is used as is and an int is cast. Other values are parsed by name,
			// such as "Cancel", and anything unparsed gives None.
			if (this.Result == null)
				return null;
			else if (this.Result is MessageBoxResult messageBoxResult)
				return messageBoxResult;
			else if (this.Result is int i)
				return (MessageBoxResult)i;
			else if (Enum.TryParse(this.Result.ToString(), out MessageBoxResult value))
				return value;
			return MessageBoxResult.None;
		}
	}
	
	/// <summary>
	/// A null parameter disables the command.
	/// </summary>
	internal ICommand SetResultCommand => this.setResultCommand ??= new Input.DelegateCommand<object?>(result => this.Result = result, param => param is not null);

	/// <summary>
	/// Gets a value indicating whether a close operation is currently allowed.
	/// </summary>
	internal bool IsCloseAllowed {
		get {
			// Without a close result, closing is allowed only for a non-null button list with no
			// items.
			if (this.CloseResult.GetValueOrDefault() == default) {
				var items = this.ButtonItems;
				if (items == null)
					return false;

				var count = items.OfType<object>().Count();
				return count == 0;
			}
			return true;
		}
	}
}
