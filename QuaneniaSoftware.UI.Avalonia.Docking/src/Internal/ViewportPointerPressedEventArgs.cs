/*
 * Routed event arguments that wrap a pointer press together with a viewport offset and an optional
 * screen position. The constructor rejects a null source press, and only the screen position can
 * change after construction.
 */
using global::Avalonia;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;

namespace QuaneniaSoftware.Internal;

internal class ViewportPointerPressedEventArgs : RoutedEventArgs
{
    private readonly Vector viewportOffset;
    /// <summary>
    /// Not readonly, so the InitialScreenPosition setter can replace it or set it to null after
    /// construction.
    /// </summary>
    private PixelPoint? initialScreenPosition;
    private readonly PointerPressedEventArgs sourceEventArgs;

    public ViewportPointerPressedEventArgs(
        Vector viewportOffset,
        PointerPressedEventArgs sourceEventArgs,
        PixelPoint? initialScreenPosition)
    {
        if (sourceEventArgs == null)
            throw new System.ArgumentNullException(nameof(sourceEventArgs));

        this.viewportOffset = viewportOffset;
        this.sourceEventArgs = sourceEventArgs;
        this.InitialScreenPosition = initialScreenPosition;
    }

    public Vector ViewportOffset => this.viewportOffset;

    public PixelPoint? InitialScreenPosition
    {
        get => this.initialScreenPosition;
        set => this.initialScreenPosition = value;
    }

    public PointerPressedEventArgs SourceEventArgs => this.sourceEventArgs;
}
