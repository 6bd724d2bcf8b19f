using System;
using System.Collections.Concurrent;

namespace QuaneniaSoftware.Logging;

/// <summary>
/// Creates the <see cref="Logger"/> of each type.
/// </summary>
public sealed class LoggerFactory {

	private readonly ConcurrentDictionary<Type, Logger> loggers = new();

	private LoggerFactory() {
	}

	/// <summary>
	/// Gets the factory that the products use.
	/// </summary>
	public static LoggerFactory DefaultInstance { get; } = new();

	/// <summary>
	/// Gets the logger of the specified type.
	/// </summary>
	/// <typeparam name="T">The type whose messages the logger writes.</typeparam>
	/// <returns>The logger.</returns>
	public Logger CreateLogger<T>() => CreateLogger(typeof(T));

	/// <summary>
	/// Gets the logger of the specified type.
	/// </summary>
	/// <param name="category">The type whose messages the logger writes.</param>
	/// <returns>The logger.</returns>
	public Logger CreateLogger(Type category) => loggers.GetOrAdd(category, t => new Logger(t));

}
