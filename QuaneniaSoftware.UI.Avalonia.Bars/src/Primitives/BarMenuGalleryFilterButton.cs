/*
 * A gallery filter button that keeps all of the popup behavior of BarPopupButtonBase. Its single
 * override supplies a BarMenuGalleryFilterButtonAutomationPeer, so accessibility clients see it
 * through that peer instead of the base one.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Threading;
using QuaneniaSoftware.UI.Avalonia;
using QuaneniaSoftware.UI.Avalonia.Controls;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars;
using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents a <see cref="BarMenuGallery" /> filter button that displays a separate popup on click.
/// </summary>
[ToolboxItem(false)]
public class BarMenuGalleryFilterButton : BarPopupButtonBase {

	/// <inheritdoc />
	protected override AutomationPeer OnCreateAutomationPeer() {
		// Each call builds a new peer bound to this button.
		return new BarMenuGalleryFilterButtonAutomationPeer(this);
	}

}
