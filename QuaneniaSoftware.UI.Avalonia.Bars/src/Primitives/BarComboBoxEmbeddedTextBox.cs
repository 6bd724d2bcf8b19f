using Avalonia.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a specialized text box that is optimized for use within a grid-like layout.
/// </summary>
[ToolboxItem(false)]
public class BarComboBoxEmbeddedTextBox : EmbeddedTextBox
{
    /// <summary>
    /// Returns class-specific <see cref="AutomationPeer"/> implementations for the  infrastructure.
    /// </summary>
    protected override AutomationPeer OnCreateAutomationPeer() => new BarComboBoxEmbeddedTextBoxAutomationPeer(this);
}
