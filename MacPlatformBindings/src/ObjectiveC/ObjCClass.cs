using System;
using System.Collections.Concurrent;

namespace MacPlatformBindings.ObjectiveC
{
    /// <summary>
    /// Represents an Objective-C class and provides convenient methods for interacting with it from .NET.
    /// </summary>
    public readonly struct ObjCClass : IEquatable<ObjCClass>
    {
        private static readonly ConcurrentDictionary<string, IntPtr> _cache = new();

        /// <summary>
        /// Gets the underlying Objective-C class handle.
        /// </summary>
        public nint Handle { get; }

        /// <summary>
        /// Gets the name of the Objective-C class.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjCClass"/> struct by looking up a class by name.
        /// </summary>
        /// <param name="name">The exact name of the Objective-C class (e.g., "NSString").</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="name"/> is null.</exception>
        /// <exception cref="InvalidOperationException">Thrown when the class cannot be found.</exception>
        public ObjCClass(string name)
        {
            // The check must come before GetOrAdd, because the cache rejects null keys.
            Name = name ?? throw new ArgumentNullException(nameof(name));
            // The factory may run more than once when threads look up the same name at once, but
            // only one handle is stored. A throw leaves nothing cached, so a later call retries,
            // for example after the framework is loaded.
            Handle = _cache.GetOrAdd(name, static n =>
            {
                // Any objects autoreleased during the lookup are released when this call ends.
                using var pool = new ObjCRuntime.AutoreleasePool();
                var cls = ObjCRuntime.objc_getClass(n);
                if (cls == IntPtr.Zero)
                    throw new InvalidOperationException($"Objective-C class '{n}' not found. Ensure the framework is loaded.");
                return cls;
            });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjCClass"/> struct from an existing handle.
        /// </summary>
        /// <param name="handle">The class handle.</param>
        /// <param name="name">Optional name; if not provided, the name is empty.</param>
        public ObjCClass(nint handle, string? name = null)
        {
            Handle = handle;
            // Equality and hashing use only Handle, so instances with different names, or an empty
            // name, still compare equal.
            Name = name ?? string.Empty;
        }

        /// <summary>
        /// Attempts to find an Objective-C class by name.
        /// </summary>
        /// <param name="name">The class name.</param>
        /// <param name="cls">When successful, the resulting ObjCClass.</param>
        /// <returns>True if the class exists; otherwise, false.</returns>
        public static bool TryGet(string name, out ObjCClass cls)
        {
            using var pool = new ObjCRuntime.AutoreleasePool();
            IntPtr handle = ObjCRuntime.objc_getClass(name);
            if (handle == IntPtr.Zero)
            {
                cls = default;
                return false;
            }
            cls = new ObjCClass(handle, name);
            // TryAdd keeps an entry that is already there. Misses are never cached, so a class
            // registered later can still be found. This method always asks the runtime and never
            // reads the cache.
            _cache.TryAdd(name, handle);
            return true;
        }

        /// <summary>
        /// Allocates an instance of this class using +alloc.
        /// </summary>
        /// <returns>An unretained pointer to the allocated (but uninitialized) instance.</returns>
        public nint Alloc()
        {
            // The caller must send an init message before using the instance.
            nint rtn = ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)Selectors.Alloc);
            return rtn;
        }

        /// <summary>
        /// Allocates and initializes an instance of this class (alloc + init).
        /// </summary>
        /// <returns>An owned pointer with +1 retain count, or IntPtr.Zero if initialization fails.</returns>
        public nint AllocInit()
        {
            nint allocResult = ObjCRuntime.objc_msgSend_IntPtr(Handle, (nint)Selectors.Alloc);
            // If alloc returns zero, sending init to nil also yields zero, so a zero result covers
            // both failures.
            return ObjCRuntime.objc_msgSend_IntPtr(allocResult, (nint)Selectors.Init);
        }

        /// <summary>
        /// Implicit conversion to the raw handle for interop with ObjCRuntime methods.
        /// </summary>
        public static implicit operator nint(ObjCClass cls) => cls.Handle;

        /// <summary>
        /// Determines whether the specified ObjCClass is equal to the current instance.
        /// </summary>
        public bool Equals(ObjCClass other) => Handle == other.Handle;

        /// <summary>
        /// Determines whether the specified object is equal to the current instance.
        /// </summary>
        public override bool Equals(object? obj) => obj is ObjCClass cls && Equals(cls);

        /// <summary>
        /// Returns the hash code for this instance based on the handle.
        /// </summary>
        public override int GetHashCode() => Handle.GetHashCode();

        /// <summary>
        /// Returns a string representation including the class name.
        /// </summary>
        public override string ToString() => Name;

        public static bool operator ==(ObjCClass left, ObjCClass right) => left.Equals(right);
        public static bool operator !=(ObjCClass left, ObjCClass right) => !left.Equals(right);
    }
}
