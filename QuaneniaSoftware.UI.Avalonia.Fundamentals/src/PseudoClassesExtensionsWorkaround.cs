using System;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls;

/// <summary>
/// Addresses an issue with Avalonia regarding dynamic changes to pseudo classes.
/// </summary>
/// <see href="https://github.com/AvaloniaUI/Avalonia/issues/14133"/>
internal static class PseudoClassesExtensionsWorkaround
{
  /// <summary>
  /// Sets the state of a pseudo-class using a corrected workaround for Avalonia UI issue.
  /// </summary>
  /// <param name="classes">The pseudo classes collection.</param>
  /// <param name="name">The name of the pseudo-class to set.</param>
  /// <param name="value">
  /// A value indicating whether the pseudo-class should be added (<see langword="true"/>) or removed (<see langword="false"/>).
  /// </param>
  public static void SetWorkaround(this IPseudoClasses classes, string name, bool value)
  {
    // An extension method can be invoked on a null reference, so the null check is made explicitly
    // here.
    if (classes is null) throw new ArgumentNullException(nameof(classes));

    // The pseudo class is added or removed directly according to value.
    if (value)
      classes.Add(name);
    else
      classes.Remove(name);
  }
}
