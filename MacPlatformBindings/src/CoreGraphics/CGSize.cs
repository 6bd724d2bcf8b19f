using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreGraphics;

/// <summary>
/// Mirrors Core Graphics' CGSize (two CGFloat, 64-bit), passed by value to native code.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CGSize(double width, double height)
{
    public double Width = width;

    public double Height = height;

    /// <summary>A zero width and height.</summary>
    public static readonly CGSize Empty = new CGSize(0, 0);
}
