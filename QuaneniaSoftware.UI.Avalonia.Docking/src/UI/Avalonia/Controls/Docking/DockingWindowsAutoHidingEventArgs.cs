using System.Collections.Generic;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;
/// <summary>
/// Provides event arguments containing windows that will auto hide.
/// </summary>
public class DockingWindowsAutoHidingEventArgs : DockingWindowsEventArgs
{
    /// <summary>
    /// Holds the default Dock value until Side is assigned.
    /// </summary>
    private Dock side;

    /// <summary>
    /// Initializes a new instance of the <see cref="DockingWindowsAutoHidingEventArgs"/> class.
    /// </summary>
    /// <param name="windows">An <see cref="IEnumerable{T}"/> representing the associated windows.</param>
    public DockingWindowsAutoHidingEventArgs(global::System.Collections.Generic.IEnumerable<global::QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindow> windows) : base(windows)
    {
    }

    /// <summary>
    /// Gets or sets the side the windows will auto hide to.
    /// </summary>
    /// <value>The side the windows will auto hide to.</value>
    public global::Avalonia.Controls.Dock Side { get => side; set => side = value; }
}
