using System.Runtime.InteropServices;

namespace MacPlatformBindings.Foundation;

/// <summary>
/// Mirrors Foundation's NSRange: a zero-based character range within a string.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct NSRange(nint location, nint length)
{
    /// <summary>Zero-based starting character index.</summary>
    public nint Location = location;

    /// <summary>Number of characters in the range.</summary>
    public nint Length = length;

    /// <summary>
    /// An empty range starting at index zero.
    /// </summary>
    public static readonly NSRange Zero = new NSRange(location: 0, length: 0);
}
