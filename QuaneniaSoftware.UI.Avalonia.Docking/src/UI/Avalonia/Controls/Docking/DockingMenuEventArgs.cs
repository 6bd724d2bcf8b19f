/*
 * Event arguments that pair a fixed menu kind with a menu flyout that can be read or replaced.
 */
namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking;

public class DockingMenuEventArgs : DockingWindowEventArgs
{
    /// <summary>
    /// Stays null until the Menu setter assigns it, because the constructor sets only the kind.
    /// </summary>
    private global::Avalonia.Controls.MenuFlyout menu;
    private readonly DockingMenuKind kind;

    public DockingMenuEventArgs(DockingMenuKind kind) => this.kind = kind;

    public global::Avalonia.Controls.MenuFlyout Menu
    {
        get => this.menu;
        set => this.menu = value;
    }

    public DockingMenuKind Kind => this.kind;
}
