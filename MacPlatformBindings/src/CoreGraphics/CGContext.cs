namespace MacPlatformBindings.CoreGraphics;

/// <summary>
/// A Quartz drawing context (CGContextRef) handed out by AppKit. The wrapper does not own it:
/// AppKit keeps the context alive while the view draws.
/// </summary>
public sealed class CGContext(nint handle)
{
    /// <summary>
    /// Gets the native CGContextRef.
    /// </summary>
    public nint Handle { get; } = handle;
}
