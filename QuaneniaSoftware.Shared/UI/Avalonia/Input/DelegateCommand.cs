using System;
using System.Windows.Input;

namespace QuaneniaSoftware.UI.Avalonia.Input;

/// <summary>
/// Represents a command that calls delegates to execute and to tell whether it can execute.
/// </summary>
/// <typeparam name="T">The type of the command parameter.</typeparam>
public class DelegateCommand<T> : ICommand {

	private readonly Action<T> executeAction;
	private readonly Func<T, bool>? canExecuteFunc;

	/// <summary>
	/// Initializes a new instance of the <see cref="DelegateCommand{T}"/> class.
	/// </summary>
	/// <param name="executeAction">The action that executes the command.</param>
	/// <param name="canExecuteFunc">The function that tells whether the command can execute, or <see langword="null"/> if it always can.</param>
	public DelegateCommand(Action<T> executeAction, Func<T, bool>? canExecuteFunc = null) {
		this.executeAction = executeAction ?? throw new ArgumentNullException(nameof(executeAction));
		this.canExecuteFunc = canExecuteFunc;
	}

	/// <inheritdoc/>
	public event EventHandler? CanExecuteChanged;

	/// <inheritdoc/>
	public bool CanExecute(object? parameter) => (canExecuteFunc is null) || canExecuteFunc((T)parameter!);

	/// <inheritdoc/>
	public void Execute(object? parameter) => executeAction((T)parameter!);

	/// <summary>
	/// Raises the <see cref="CanExecuteChanged"/> event, so that the command sources ask <see cref="CanExecute"/> again.
	/// </summary>
	public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

}
