using System.Collections.Generic;
using System.Text;

using QuaneniaSoftware.Properties.Shared;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

public static class UserPromptExtensions
{
	/// <summary>
	/// Returns the static <see cref="MessageBoxResult" /> values that correspond to the bitwise
	/// flags that are enabled on the target.
	/// </summary>
	/// <param name="buttons">The <see cref="MessageBoxButtons" /> to resolve.</param>
	/// <returns>
	/// An <see cref="IEnumerable{T}" /> that iterates the static <see cref="MessageBoxResult" />
	/// values that correspond to the bitwise flags that are enabled on the target.
	/// </returns>
	internal static IEnumerable<MessageBoxResult> ToResults(this MessageBoxButtons buttons)
	{
		MessageBoxButtons[] individualButtons =
		[
			MessageBoxButtons.OK,
			MessageBoxButtons.Yes,
			MessageBoxButtons.No,
			MessageBoxButtons.Abort,
			MessageBoxButtons.Retry,
			MessageBoxButtons.Ignore,
			MessageBoxButtons.Close,
			MessageBoxButtons.Cancel,
			MessageBoxButtons.Help
		];
		for (var index = 0; index < individualButtons.Length; index++)
		{
			var individualButton = individualButtons[index];
			if (buttons.HasFlag(individualButton))
				yield return ToMessageBoxResult(individualButton);
		}
	}

	/// <summary>
	/// Returns the UI button text for the specified <see cref="MessageBoxResult" />.
	/// </summary>
	/// <param name="result">A <see cref="MessageBoxResult" />.</param>
	/// <returns>The UI button text for the specified <see cref="MessageBoxResult" />.</returns>
	public static string? ToUIButtonText(this MessageBoxResult result)
	{
		return result switch
		{
			MessageBoxResult.Abort => SR.GetString(SRName.ButtonAbort),
			MessageBoxResult.Cancel => SR.GetString(SRName.ButtonCancel),
			MessageBoxResult.Close => SR.GetString(SRName.ButtonClose),
			MessageBoxResult.CustomButton => null,
			MessageBoxResult.Help => SR.GetString(SRName.ButtonHelp),
			MessageBoxResult.Ignore => SR.GetString(SRName.ButtonIgnore),
			MessageBoxResult.No => SR.GetString(SRName.ButtonNo),
			MessageBoxResult.None => null,
			MessageBoxResult.OK => SR.GetString(SRName.ButtonOK),
			MessageBoxResult.Retry => SR.GetString(SRName.ButtonRetry),
			MessageBoxResult.Yes => SR.GetString(SRName.ButtonYes),
			_ => null
		};
	}


	/// <summary>Returns the <see cref="MessageBoxResult" /> for a <see cref="MessageBoxButtons" /> value.</summary>
	/// <param name="individualButton">A single <see cref="MessageBoxButtons" />.</param>
	/// <returns>The <see cref="MessageBoxResult" /> for a <see cref="MessageBoxButtons" /> value.</returns>
	internal static MessageBoxResult ToMessageBoxResult(MessageBoxButtons individualButton)
	{
		return individualButton switch
		{
			MessageBoxButtons.Abort => MessageBoxResult.Abort,
			MessageBoxButtons.Cancel => MessageBoxResult.Cancel,
			MessageBoxButtons.Close => MessageBoxResult.Close,
			MessageBoxButtons.Help => MessageBoxResult.Help,
			MessageBoxButtons.Ignore => MessageBoxResult.Ignore,
			MessageBoxButtons.No => MessageBoxResult.No,
			MessageBoxButtons.OK => MessageBoxResult.OK,
			MessageBoxButtons.Retry => MessageBoxResult.Retry,
			MessageBoxButtons.Yes => MessageBoxResult.Yes,
			_ => MessageBoxResult.None
		};
	}
}
