using System;
using System.Runtime.CompilerServices;
using Avalonia.Logging;

namespace QuaneniaSoftware.Logging;

/// <summary>
/// Writes the log messages of one category (a type) to the Avalonia log sink, under the area <see cref="Area"/>.
/// </summary>
public sealed class Logger {

	/// <summary>
	/// The log area under which the messages are written.
	/// </summary>
	internal const string Area = "Quanenia";

	/// <summary>
	/// Initializes a new instance of the <see cref="Logger"/> class.
	/// </summary>
	/// <param name="category">The type whose messages this logger writes.</param>
	internal Logger(Type category) {
		Category = category;
	}

	/// <summary>
	/// Gets the type whose messages this logger writes.
	/// </summary>
	internal Type Category { get; }

	#region Methods

	/// <summary>
	/// Begins a scope for the calling method: its entry and exit are traced at the verbose level.
	/// </summary>
	/// <param name="memberName">The name of the calling member.</param>
	/// <returns>The scope to dispose when the method exits, or <see langword="null"/> when verbose messages are not logged.</returns>
	public IDisposable? BeginScope([CallerMemberName] string memberName = "") {
		if (global::Avalonia.Logging.Logger.TryGet(LogEventLevel.Verbose, Area) is not { } log)
			return null;
		log.Log(Category, "{Member} entered", memberName);
		return new Scope(this, memberName);
	}

	/// <summary>
	/// Logs an error with the exception that caused it.
	/// </summary>
	/// <param name="exception">The exception.</param>
	/// <param name="message">The message.</param>
	public void LogError(Exception exception, string message)
		=> global::Avalonia.Logging.Logger.TryGet(LogEventLevel.Error, Area)?.Log(Category, "{Message}: {Exception}", message, exception);

	/// <summary>
	/// Logs a warning.
	/// </summary>
	/// <param name="message">The message.</param>
	public void LogWarning(string message)
		=> global::Avalonia.Logging.Logger.TryGet(LogEventLevel.Warning, Area)?.Log(Category, "{Message}", message);

	#endregion

	private sealed class Scope(Logger logger, string memberName) : IDisposable {
		public void Dispose() => global::Avalonia.Logging.Logger.TryGet(LogEventLevel.Verbose, Area)?.Log(logger.Category, "{Member} exited", memberName);
	}

}
