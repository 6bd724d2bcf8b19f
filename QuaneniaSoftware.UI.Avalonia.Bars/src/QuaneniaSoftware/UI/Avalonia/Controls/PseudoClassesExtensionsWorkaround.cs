using System;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Provides extension methods for the <see cref="IPseudoClasses"/> interface.
/// </summary>
internal static class PseudoClassesExtensionsWorkaround
{
	/// <summary>
	/// Sets the workaround pseudo-class with the specified name to the specified state.
	/// </summary>
	/// <param name="classes">The classes.</param>
	/// <param name="name">The name of the pseudoclass to set.</param>
	/// <param name="value"><see langword="true" /> to enable the pseudoclass; otherwise <see langword="false" />.</param>
	/// <exception cref="ArgumentNullException"><paramref name="classes" /> is <see langword="null" />.</exception>
	public static void SetWorkaround(this IPseudoClasses classes, string name, bool value)
	{
		if (classes is null)
			throw new ArgumentNullException(nameof(classes));
		if (value)
			classes.Add(name);
		else
			classes.Remove(name);
	}
}
