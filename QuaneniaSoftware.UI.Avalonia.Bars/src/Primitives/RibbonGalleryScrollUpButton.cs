namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Shapes;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;

/// <summary>
/// Represents a up scroll button within a <see cref="RibbonGallery"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryScrollUpButton : RepeatButton
{
	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGalleryScrollUpButton"/> class.
	/// </summary>
	static RibbonGalleryScrollUpButton()
	{
		// Configure ScreenTip properties
		ScreenTipService.ConfigureScreenTipProperties<RibbonGalleryScrollUpButton>();

		// Register class handlers
		InputElement.PointerPressedEvent.AddClassHandler<RibbonGalleryScrollUpButton>(
			(x,e) =>
			{
				if (BarsFocusManager.CanBlockFocusOnClick<RibbonGalleryScrollUpButton>(x, e, out var typedSender))
				{
					e.Handled = true;
					typedSender.OnPointerPressed(e);
				}
			},
			RoutingStrategies.Tunnel,
			handledEventsToo: false);
	}
}
