using System;
using global::Avalonia.Controls;
using global::Avalonia.Input;
using global::Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents a tab control whose tabs are <see cref="AdvancedTabItem"/> objects with close buttons and context menus.
	/// </summary>
	public class AdvancedTabControl : TabControl
	{
		/// <summary>Occurs when the context menu of a tab opens; handlers supply or change the menu.</summary>
		public event EventHandler<AdvancedTabControlMenuEventArgs> MenuOpening;

		/// <inheritdoc/>
		protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) => new AdvancedTabItem();

		/// <inheritdoc/>
		protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) => NeedsContainer<AdvancedTabItem>(item, out recycleKey);

		/// <inheritdoc/>
		protected override void OnPointerReleased(PointerReleasedEventArgs e)
		{
			base.OnPointerReleased(e);
			if (e.Handled || e.InitialPressMouseButton != MouseButton.Right)
				return;
			var tabItem = (e.Source as global::Avalonia.Visual)?.FindAncestorOfType<AdvancedTabItem>(true);
			if (tabItem == null)
				return;
			var args = new AdvancedTabControlMenuEventArgs { TabItem = tabItem };
			MenuOpening?.Invoke(this, args);
			if (args.Menu != null)
			{
				e.Handled = true;
				args.Menu.Placement = PlacementMode.Pointer;
				args.Menu.ShowAt(tabItem, true);
			}
		}
	}
}
