using System;
using System.Collections.Concurrent;

namespace MacPlatformBindings.ObjectiveC;

/// <summary>
/// Wrapper for Objective-C SEL (selector).
/// </summary>
public readonly struct Selector : IEquatable<Selector>
{
    /// <summary>
    /// One cache shared by every Selector, so each name is registered with the runtime once per
    /// process. It is concurrent because static selector fields in many classes can be initialized
    /// from any thread.
    /// </summary>
    private static readonly ConcurrentDictionary<string, nint> _cache = new();

    /// <summary>
    /// Gets the underlying SEL handle.
    /// </summary>
    public nint Handle { get; }

    /// <summary>
    /// Gets the selector name.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Creates a selector from a string (registers it in the runtime).
    /// </summary>
    public Selector(string name)
    {
        Name = name ?? throw new ArgumentNullException(nameof(name));
        // Under a race the factory can run more than once for the same name, but only one handle
        // is stored and returned.
        Handle = _cache.GetOrAdd(name, n => ObjCRuntime.sel_registerName(n));
    }

    /// <summary>
    /// Creates a selector from an existing handle.
    /// </summary>
    public Selector(nint handle)
    {
        Handle = handle;
        // A selector built from a handle has no name, so ToString returns an empty string.
        // Equality and hashing use only Handle, so it still equals a named selector with the same
        // handle.
        Name = string.Empty;
    }

    /// <summary>
    /// Implicit conversion to SEL.
    /// </summary>
    public static implicit operator nint(Selector selector) => selector.Handle;

    /// <summary>
    /// Checks equality.
    /// </summary>
    public bool Equals(Selector other) => Handle == other.Handle;

    /// <summary>
    /// Checks equality with object.
    /// </summary>
    public override bool Equals(object? obj) => obj is Selector other && Equals(other);

    /// <summary>
    /// Gets hash code.
    /// </summary>
    public override int GetHashCode() => Handle.GetHashCode();

    /// <summary>
    /// Gets string representation.
    /// </summary>
    public override string ToString() => Name;

    /// <summary>
    /// Equality operator.
    /// </summary>
    public static bool operator ==(Selector left, Selector right) => left.Equals(right);

    /// <summary>
    /// Inequality operator.
    /// </summary>
    public static bool operator !=(Selector left, Selector right) => !left.Equals(right);
}
