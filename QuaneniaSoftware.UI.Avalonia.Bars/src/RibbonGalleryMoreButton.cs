using System.ComponentModel;

using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;

using QuaneniaSoftware.UI.Avalonia.Controls.Bars.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

/// <summary>
/// Represents the "More" button that can be shown at the bottom of a gallery.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryMoreButton : BarPopupButtonBase
{
	/// <summary>
	/// Initializes the <see cref="RibbonGalleryMoreButton"/> class.
	/// </summary>
	static RibbonGalleryMoreButton()
	{
		ScreenTipService.ConfigureScreenTipProperties<RibbonGalleryMoreButton>();
	}

	/// <summary>
	/// Gets the owner of the gallery item.
	/// </summary>
	/// <value>The owner of the gallery item.</value>
	internal RibbonGallery? Owner
	{
		get
		{
			return this.TemplatedParent as RibbonGallery;
		}
	}
	
	/// <summary>
	/// Returns the parent gallery or the ancestor gallery that triggered the parent gallery to display.
	/// </summary>
	/// <value>The parent gallery or the ancestor gallery that triggered the parent gallery to display.</value>
	private Control? ParentGalleryOrInitiatingExpandedElement
	{
		get
		{
			var parentGallery = this.Owner;
			return parentGallery?.ExpandedElement ?? parentGallery;
		}
	}

	/// <summary>
	/// Creates and returns the automation peer for the control.
	/// </summary>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new RibbonGalleryMoreButtonAutomationPeer(this);
	}

	/// <summary>
	/// Updates the placement of the <see cref="BarPopupButton.Popup"/>.
	/// </summary>
	protected override void UpdatePopupPlacement()
	{
		var ribbonGallery = this.ParentGalleryOrInitiatingExpandedElement;

		// Configure popup placement
		var popup = this.Popup;
		if (ribbonGallery != null && popup != null)
		{
			// Reset values
			popup.HorizontalOffset = 0F;
			popup.PlacementTarget = ribbonGallery;
			popup.Placement = global::Avalonia.Controls.PlacementMode.AnchorAndGravity;
			popup.PlacementAnchor = PopupAnchor.TopLeft;
			popup.PlacementGravity = PopupGravity.BottomRight;
			popup.VerticalOffset = 0f;

			var content = popup?.Child as Decorator;
			if (content != null)
			{
				var shadowChrome = content.Child as ShadowChrome;

				// Configure popup to take into account transparency around popup content
				if (shadowChrome != null)
				{
					var margin = shadowChrome.Margin;
					popup.HorizontalOffset = -margin.Left;
					popup.VerticalOffset = -margin.Top;
				}
			}

			// If we know the real width of the gallery, let the popup use it as its minimum width
			if (ribbonGallery?.Bounds.Width is double galleryWidth)
				ParentGalleryMinWidth = galleryWidth;
		}
	}
}
