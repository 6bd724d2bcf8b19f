namespace QuaneniaSoftware.Internal;

using System;
using System.Collections;
using System.Collections.Generic;
using Avalonia;

/// <summary>
/// Represents a docking window breadcrumb.
/// </summary>
internal class DockingWindowLayout : AvaloniaObject, ITreeNode
{
    private Size size;
    private DateTime time;
    private Guid uniqueId;

    /// <summary>
    /// Initializes a new instance of the <see cref="DockingWindowLayout"/> class.
    /// </summary>
    internal DockingWindowLayout()
    {
        // Both public constructors chain here first, so an instance always starts at 200 by 200
        // with CreatedAt set to the local time of construction, before any values are copied in.
        this.ContainerDockedSize = new Size(200, 200);
        this.CreatedAt      = DateTime.Now;
    }
        
    /// <summary>
    /// Initializes a new instance of the <see cref="DockingWindowLayout"/> class.
    /// </summary>
    /// <param name="otherBreadcrumb">The other instance with values to clone.</param>
    /// <exception cref="ArgumentNullException"><paramref name="otherBreadcrumb"/> is <see langword="null"/>.</exception>
    public DockingWindowLayout(DockingWindowLayout otherBreadcrumb) : this()
    {
        if (otherBreadcrumb is null)
            throw new ArgumentNullException(nameof(otherBreadcrumb));
            
        this.ContainerDockedSize = otherBreadcrumb.ContainerDockedSize;
        // CreatedAt is not copied, so the clone carries its own creation time rather than the
        // source's.
        this.UniqueId            = otherBreadcrumb.UniqueId;
    }
    
    /// <summary>
    /// Initializes a new instance of the <see cref="DockingWindowLayout"/> class.
    /// </summary>
    /// <param name="window">The <see cref="QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindow"/> to use.</param>
    /// <exception cref="ArgumentNullException"><paramref name="window"/> is <see langword="null"/>.</exception>
    public DockingWindowLayout(QuaneniaSoftware.UI.Avalonia.Controls.Docking.DockingWindow window) : this()
    {
        if (window is null)
            throw new ArgumentNullException(nameof(window));
            
        // The docked size is read once, so later resizing of the window is not reflected in this
        // instance.
        this.ContainerDockedSize = window.GetDockedSize();
        this.UniqueId            = window.UniqueId;
    }
        
    /// <summary>
    /// Gets child nodes.
    /// </summary>
    /// <returns>The child nodes.</returns>
    IEnumerable<ITreeNode> ITreeNode.ChildNodes
    {
        get
        {
            // This node is always a leaf and yields no children.
            yield break;
        }
    }

    /// <summary>
    /// Gets or sets the size of the container docked.
    /// </summary>
    /// <value>A <see cref="Size"/>.</value>
    /// <remarks>This data is transferred to the container and used as a clue about the dock's desired size when relocated.</remarks>
    public Size ContainerDockedSize
    {
        get { return this.size; }
        internal set { this.size = value; }
    }

    /// <summary>
    /// Gets or sets the date and time at which this instance was created.
    /// </summary>
    /// <value>A <see cref="DateTime"/>.</value>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public DateTime CreatedAt
    {
        get { return this.time; }
        internal set { this.time = value; }
    }

    /// <summary>
    /// Gets or sets the unique identifier for the window.
    /// </summary>
    /// <value>The unique identifier for the window.</value>
    public Guid UniqueId
    {
        get { return this.uniqueId; }
        internal set { this.uniqueId = value; }
    }
}
