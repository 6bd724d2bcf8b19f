using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.VisualTree;
using QuaneniaSoftware.UI.Avalonia.Animation;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives;

public partial class RibbonTabHeaderItemsControl {

	/// <summary>
	/// Gets the content of the popup that shows the contents of a tab while the ribbon is minimized.
	/// </summary>
	public object? MinimizedPopupContent => this.GetValue(MinimizedPopupContentProperty);

	/// <summary>
	/// Tells the ribbon that the popup of the minimized ribbon closed, as when a click outside dismissed it.
	/// </summary>
	private void OnMinimizedPopupClosed(object? sender, System.EventArgs e)
		=> (BarControlService.GetRootBarControl(this) as Ribbon)?.SetCurrentValue(Ribbon.IsMinimizedPopupOpenProperty, false);

	/// <summary>
	/// Closes the popup of the minimized ribbon once a control within it has run its command; the button of a collapsed group opens that group's popup
	/// within it instead.
	/// </summary>
	private void OnMinimizedPopupContentClick(object? sender, RoutedEventArgs e) {
		if (e.Source is not RibbonGroupCollapsedButton)
			Dispatcher.UIThread.Post(() => this.MinimizedPopup?.Close());
	}

	/// <summary>
	/// Closes the popup of the minimized ribbon on Esc.
	/// </summary>
	private void OnMinimizedPopupKeyDown(object? sender, KeyEventArgs e) {
		if ((e.Key == Key.Escape) && (e.KeyModifiers == KeyModifiers.None)) {
			this.MinimizedPopup?.Close();
			e.Handled = true;
		}
	}

	/// <summary>
	/// Places the selection element of the template under the selection element of the selected tab header, hiding it when no tab content is
	/// shown; with <paramref name="animate"/>, it slides there from where it was.
	/// </summary>
	/// <param name="animate">Whether the move is animated.</param>
	internal void ArrangeSelectionElement(bool animate) {
		if ((this.TabSelectionElement is not { } element) || (element.GetVisualParent() is not Visual canvas))
			return;

		var header = this.GetRealizedContainers().OfType<RibbonTabHeader>().FirstOrDefault(h => h.IsSelected && h.IsVisible);
		var target = header?.SelectionElement ?? header;
		var topLeft = target?.TranslatePoint(default, canvas);
		if ((header is null) || !header.IsTabContentVisible || (topLeft is not { } position)) {
			this.selectionAnimationRunner.Stop();
			element.IsVisible = false;
			return;
		}

		var size = target!.Bounds.Size;
		var fromLeft = Canvas.GetLeft(element);
		var fromWidth = element.Width;
		var wasVisible = element.IsVisible && !double.IsNaN(fromLeft) && !double.IsNaN(fromWidth);
		element.IsVisible = true;
		Canvas.SetTop(element, position.Y);
		element.Height = size.Height;

		void Place(double progress) {
			Canvas.SetLeft(element, fromLeft + ((position.X - fromLeft) * progress));
			element.Width = fromWidth + ((size.Width - fromWidth) * progress);
		}

		if (animate && wasVisible && this.GetValue(Themes.ThemeProperties.IsAnimationEnabledProperty)) {
			var settings = AnimationSettings.Instance;
			this.selectionAnimationRunner.Start(settings.EmphasizedEnterDuration, settings.StandardEnterEasing, Place);
		}
		else if (!this.selectionAnimationRunner.IsRunning) {
			fromLeft = position.X;
			fromWidth = size.Width;
			Place(1);
		}
	}

}
