using System.Runtime.InteropServices;

namespace MacPlatformBindings.CoreGraphics;

/// <summary>
/// Mirrors Core Graphics' CGRect, an origin and a size; its method encoding is {CGRect=dddd}.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct CGRect(CGPoint origin, CGSize size)
{
    public CGPoint Origin = origin;

    public CGSize Size = size;

    /// <summary>A zero rectangle at the origin.</summary>
    public static readonly CGRect Empty = new CGRect(CGPoint.Empty, CGSize.Empty);
}
