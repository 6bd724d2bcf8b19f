using System;
using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreFoundation;

/// <summary>
/// CFArray class. Used to represent CFArrays.
/// </summary>
public sealed class CFArray : IDisposable
{
    private const string CFLibrary = "/System/Library/Frameworks/CoreFoundation.framework/CoreFoundation";
    
    private nint _handle;
    /// <summary>
    /// Gets the raw handle for this object.
    /// </summary>
    public nint Handle => _handle;

    /// <summary>
    /// Initializes a new instance of the CFArray class from an existing handle.
    /// </summary>
    /// <param name="handle">
    /// The CFArray reference.
    /// </param>
    /// <param name="owns">
    /// A value indicating whether this instance owns the <paramref name="handle"/>.
    /// If owned, ownership of the handle is transferred to this instance;otherwise the handle's retain count is incremented for the lifetime of this instance.
    /// </param>
    public CFArray(nint handle, bool owns = false)
    {
        // A zero handle is rejected here, so every instance holds a real array reference until
        // disposed.
        if (handle == IntPtr.Zero)
            throw new ArgumentNullException(nameof(handle));

        _handle = handle;
        // A borrowed handle is retained so the release in Dispose keeps the retain count balanced.
        if (!owns)
        {
            CFObject.CFRetain(_handle);
        }
    }

    /// <summary>
    /// Return the number of values in this <see cref="CFArray"/>.
    /// </summary>
    public nint Count => CFArrayGetCount(_handle);

    /// <summary>
    /// Gets the value at the specified index.
    /// </summary>
    /// <param name="index">
    /// The index.
    /// </param>
    public nint GetValue(nint index)
    {
        // Get rule: the returned element is not retained; index must be in 0 to Count - 1.
        return CFArrayGetValueAtIndex(_handle, index);
    }

    /// <summary>
    /// Gets the number of values that are currently in the provided array.
    /// </summary>
    /// <param name="array">The array to query</param>
    /// <returns>The number of items that are currently in the array.</returns>
    public static nint GetCount(nint array) => CFArrayGetCount(array);
    
    /// <summary>
    /// Gets a type identifier for a CFArray object
    /// </summary>
    /// <returns>The CFType ID for CFArray objects.</returns>
    public static nint GetTypeID() => CFObject.CFArrayGetTypeID();

    /// <inheritdoc cref="IDisposable.Dispose" />
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    
    ~CFArray()
    {
        Dispose(false);
    }

    private void Dispose(bool disposing)
    {
        if (_handle != IntPtr.Zero)
        {
            CFObject.CFRelease(_handle);
            // Zeroing the handle keeps a repeated Dispose from releasing the array twice.
            _handle = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Creates a CFArray containing the specified CFType objects.
    /// </summary>
    /// <param name="values">
    /// The array of values.
    /// </param>
    /// <returns>
    /// A new CFArray object.
    /// </returns>
    public static CFArray Create(nint[] values)
    {
        // A zero allocator selects the default allocator; zero callbacks mean the array neither
        // retains nor releases its elements, so they must outlive it. A null values throws before
        // the native call; an empty array creates a zero-count array.
        var array = CFArrayCreateFromHandles(IntPtr.Zero, values, values.Length, IntPtr.Zero);
        if (array == IntPtr.Zero)
            throw new InvalidOperationException("Failed to create CFArray");

        // CFArrayCreate returns an owned reference, so owns is true and no extra retain is added.
        return new CFArray(array, true);
    }

    [DllImport(CFLibrary, EntryPoint = "CFArrayCreate", ExactSpelling = true)]
    private static extern nint CFArrayCreateFromHandles(nint allocator, nint[] values, nint numValues,
        nint callBacks);

    #region Import

    [DllImport(CFLibrary, EntryPoint = "CFArrayGetCount", ExactSpelling = true)]
    private static extern nint CFArrayGetCount(nint theArray);

    [DllImport(CFLibrary, EntryPoint = "CFArrayGetValueAtIndex", ExactSpelling = true)]
    private static extern nint CFArrayGetValueAtIndex(nint theArray, nint idx);

    #endregion
}
