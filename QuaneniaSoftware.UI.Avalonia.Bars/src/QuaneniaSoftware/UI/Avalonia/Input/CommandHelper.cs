using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// Provides helper methods to work with commands.
/// </summary>
internal static class CommandHelper
{
	/// <summary>
	/// Determines whether the specified command can be executed.
	/// </summary>
	/// <param name="command">The command.</param>
	/// <param name="commandParameter">The command parameter.</param>
	/// <returns><see langword="true" /> if the command can execute; otherwise <see langword="false" />.</returns>
	public static bool CanExecute(ICommand command, object commandParameter)
		=> command is null || command.CanExecute(commandParameter);

	/// <summary>
	/// Invokes the specified command.
	/// </summary>
	/// <param name="command">The command.</param>
	/// <param name="commandParameter">The command parameter.</param>
	/// <param name="operation">The command operation.</param>
	/// <returns><see langword="true" /> if the command was invoked; otherwise <see langword="false" />.</returns>
	public static bool Invoke(ICommand command, object commandParameter, CommandOperation operation)
	{
		if (command is not null)
		{
			if (command.CanExecute(commandParameter))
			{
				switch (operation)
				{
					case CommandOperation.Preview:
						if (command is IPreviewableCommand previewable)
						{
							previewable.Preview(commandParameter);
							return true;
						}
						break;
					case CommandOperation.CancelPreview:
						if (command is IPreviewableCommand previewable2)
						{
							previewable2.CancelPreview(commandParameter);
							return true;
						}
						break;
					case CommandOperation.Execute:
						command.Execute(commandParameter);
						return true;
				}
			}
		}

		return false;
	}
}
