namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Internal;
using global::Avalonia.Interactivity;

/// <summary>
/// Provides event arguments containing dock windows.
/// </summary>
public class DockingWindowsEventArgs : CancelRoutedEventArgs
{
    private readonly DockHost dockHost;
    /// <summary>
    /// Not readonly because, when built from a dock host, this field is filled on the first read of
    /// Windows.
    /// </summary>
    private IEnumerable<DockingWindow> windows;

    /// <summary>
    /// Initializes a new instance of the <see cref="DockingWindowsEventArgs"/> class.
    /// </summary>
    /// <param name="windows">An <see cref="IEnumerable{T}"/> representing the associated windows.</param>
    /// <exception cref="ArgumentNullException"><paramref name="windows"/> is <c>null</c>.</exception>
    public DockingWindowsEventArgs(IEnumerable<DockingWindow> windows)
    {
        this.windows = windows ?? throw new ArgumentNullException(nameof(windows));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DockingWindowsEventArgs"/> class.
    /// </summary>
    /// <param name="dockHost">The associated <see cref="DockHost"/>.</param>
    /// <exception cref="ArgumentNullException"><paramref name="dockHost"/> is <c>null</c>.</exception>
    public DockingWindowsEventArgs(DockHost dockHost)
    {
        this.dockHost = dockHost ?? throw new ArgumentNullException(nameof(dockHost));
    }

    /// <summary>
    /// Gets the <see cref="IEnumerable{T}"/> containing <see cref="DockingWindow"/> objects.
    /// </summary>
    /// <value>The <see cref="IEnumerable{T}"/> containing <see cref="DockingWindow"/> objects.</value>
    public IEnumerable<DockingWindow> Windows
    {
        get
        {
            // The search runs only on the first read and its result is cached, but the Select
            // projection is deferred, so GetNode runs again on every enumeration.
            if (this.windows is null && this.dockHost is not null)
                this.windows = TreeSearch.FindDescendants<DockingWindow>(this.dockHost, null).Select(x => x.GetNode());
            // Each constructor guarantees one source is non-null, so callers always receive a
            // non-null sequence.
            return this.windows ?? Array.Empty<DockingWindow>();
        }
    }
}
