namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;

/// <summary>
/// Represents a down scroll button within a <see cref="RibbonGallery"/>.
/// </summary>
[ToolboxItem(false)]
public class RibbonGalleryScrollDownButton : RepeatButton
{
	/// <summary>
	/// Performs static initialization of the <see cref="RibbonGalleryScrollDownButton"/> class.
	/// </summary>
	static RibbonGalleryScrollDownButton()
	{
		// Configure ScreenTip properties
		ScreenTipService.ConfigureScreenTipProperties<RibbonGalleryScrollDownButton>();

		// Register class handlers
		InputElement.PointerPressedEvent.AddClassHandler<RibbonGalleryScrollDownButton>(
			(x,e) =>
			{
				if (BarsFocusManager.CanBlockFocusOnClick<RibbonGalleryScrollDownButton>(x, e, out var typedSender))
				{
					e.Handled = true;
					typedSender.OnPointerPressed(e);
				}
			},
			RoutingStrategies.Tunnel,
			handledEventsToo: false);
	}
}
