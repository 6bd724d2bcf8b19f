namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

using System.ComponentModel;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Shapes;
using global::Avalonia.Input;
using global::Avalonia.Interactivity;
using global::Avalonia.Layout;
using global::Avalonia.Markup.Xaml;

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
