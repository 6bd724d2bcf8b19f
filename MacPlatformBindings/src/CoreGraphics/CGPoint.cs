using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreGraphics;

/// <summary>
/// Mirrors Core Graphics' CGPoint (two CGFloat, 64-bit), passed by value to native code.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CGPoint(double x, double y)
{
    public double X = x;

    public double Y = y;

    /// <summary>The point at the origin.</summary>
    public static readonly CGPoint Empty = new CGPoint(0, 0);
}
