using System;
using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreGraphics;

/// <summary>
/// Color object used to draw colors in Quartz. A CGColor object encompasses both a color model and the color components associated with that color model.
/// The color model defines the number of component values and their meaning: for example, the RGB color model has three components representing the red, green, and blue values.
/// The color components specify the exact color within the color model.
/// </summary>
public sealed class CGColor : IDisposable
{
    /// <summary>
    /// Absolute framework path, so the library is loaded from the system location and not found by
    /// a search.
    /// </summary>
    private const string CoreGraphicsLibrary = "/System/Library/Frameworks/CoreGraphics.framework/CoreGraphics";

    private nint _handle;

    /// <summary>
    /// Get the native handle for this object.
    /// </summary>
    public nint Handle => _handle;

    /// <summary>
    /// Creates a color in the RGB color space using the specified components.
    /// </summary>
    /// <param name="red">
    /// The red color component for the new CGColor object.
    /// </param>
    /// <param name="green">
    /// The green color component for the new CGColor object.
    /// </param>
    /// <param name="blue">
    /// The blue color component for the new CGColor object.
    /// </param>
    /// <param name="alpha">
    /// The alpha value for the new CGColor object. default is 1.0
    /// </param>
    public CGColor(double red, double green, double blue, double alpha = 1.0)
    {
        // Create rule: the returned reference is already owned, so no retain is needed; Dispose
        // releases it once.
        _handle = CGColorCreateGenericRGB(red, green, blue, alpha);
    }

    /// <summary>
    /// Creates a color in the Gray color space using the specified components.
    /// </summary>
    /// <param name="gray">
    /// The gray color component for the new CGColor object.
    /// </param>
    /// <param name="alpha">
    /// The alpha value for the new CGColor object. default is 1.0
    /// </param>
    public CGColor(double gray, double alpha = 1.0)
    {
        _handle = CGColorCreateGenericGray(gray, alpha);
    }

    /// <summary>
    /// Initialize a CGColor from an existing handle (used internally).
    /// </summary>
    public CGColor(nint handle, bool owns = false)
    {
        _handle = handle;
        // A borrowed handle is retained so the single release in Dispose balances it; an owned or
        // zero handle is taken as is.
        if (!owns && handle != IntPtr.Zero)
        {
            // Retain if we don't own the handle
            CGColorRetain(handle);
        }
    }

    /// <summary>
    /// Returns a new CGColor instance created by copying an existing color.
    /// </summary>
    /// <returns>A  CGColor that is a copy of color. You are responsible for releasing this object.</returns>
    public CGColor Copy()
    {
        // CGColorCreateCopy returns an owned reference, so owns is true to avoid a second retain
        // that would never be released.
        return new CGColor(CGColorCreateCopy(_handle), true);
    }

    /// <summary>
    /// Returns the number of components in a color.
    /// </summary>
    public nint NumberOfComponents => CGColorGetNumberOfComponents(_handle);

    /// <summary>
    /// Returns the alpha component of a color.
    /// </summary>
    public double Alpha => CGColorGetAlpha(_handle);

    /// <summary>
    /// Returns a pointer to the components of a color.
    /// </summary>
    public double[] Components
    {
        get
        {
            // The count includes alpha, so an RGB color yields 4 values (red, green, blue, alpha)
            // and a gray color yields 2.
            var count = (int)NumberOfComponents;
            var ptr = CGColorGetComponents(_handle);
            // A null pointer or zero count gives an empty array instead of passing a zero length
            // to Marshal.Copy.
            if (ptr == IntPtr.Zero || count == 0)
                return [];

            var result = new double[count];
            // Values are copied into a managed array, so the result stays readable after the color
            // is released.
            Marshal.Copy(ptr, result, 0, count);
            return result;
        }
    }
    
    /// <summary>
    /// Returns the color space of a color
    /// </summary>
    public nint ColorSpaceHandle => CGColorGetColorSpace(_handle);
    

    #region Import

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorCreateGenericRGB", ExactSpelling = true)]
    private static extern nint CGColorCreateGenericRGB(double red, double green, double blue, double alpha);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorCreateGenericGray", ExactSpelling = true)]
    private static extern nint CGColorCreateGenericGray(double gray, double alpha);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorCreateCopy", ExactSpelling = true)]
    private static extern nint CGColorCreateCopy(nint color);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorRetain", ExactSpelling = true)]
    private static extern nint CGColorRetain(nint color);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorRelease", ExactSpelling = true)]
    private static extern void CGColorRelease(nint color);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorGetNumberOfComponents", ExactSpelling = true)]
    private static extern nint CGColorGetNumberOfComponents(nint color);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorGetAlpha", ExactSpelling = true)]
    private static extern double CGColorGetAlpha(nint color);

    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorGetComponents", ExactSpelling = true)]
    private static extern nint CGColorGetComponents(nint color);
    
    [DllImport(CoreGraphicsLibrary, EntryPoint = "CGColorGetColorSpace", ExactSpelling = true)]
    private static extern nint CGColorGetColorSpace(nint color);
    #endregion

    /// <summary>
    /// Gets a white color.
    /// </summary>
    public static CGColor White => new CGColor(1.0, 1.0, 1.0, 1.0);

    /// <summary>
    /// Gets a black color.
    /// </summary>
    public static CGColor Black => new CGColor(0.0, 0.0, 0.0, 1.0);

    /// <summary>
    /// Gets a clear color.
    /// </summary>
    public static CGColor Clear => new CGColor(0.0, 0.0, 0.0, 0.0);
    

    ~CGColor()
    {
        Dispose(false);
    }

    /// <summary>
    /// Disposes the color, releasing the underlying CGColorRef.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        // The native reference is already released, so the finalizer has nothing left to do.
        GC.SuppressFinalize(this);
    }

    private void Dispose(bool disposing)
    {
        if (_handle != IntPtr.Zero)
        {
            CGColorRelease(_handle);
            // Zeroing the handle makes a second Dispose, or the finalizer after Dispose, skip the
            // release.
            _handle = IntPtr.Zero;
        }
    }
}
