using QuaneniaSoftware.Internal;
#if AVALONIA_COMPAT || XPF_COMPAT
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives {
	/// <summary>
	/// Represents the base class for a host window control for a <see cref="DockingHostWindow"/> or <see cref="DockingFloatingWindow"/>.
	/// </summary>
	public abstract class HostWindowControlBase : WindowControl, IBoundsProvider {

		// Events
		/// <summary>
		/// Identifies the <see cref="TitleBarMenuOpening"/> routed event.
		/// </summary>
		public static readonly RoutedEvent<DockingMenuEventArgs> TitleBarMenuOpeningEvent =
			RoutedEvent.Register<WindowControl, DockingMenuEventArgs>("TitleBarMenuOpening", RoutingStrategies.Bubble);

		// IBoundsProvider explicit interface implementation
		Rect IBoundsProvider.Bounds => base.LayoutBounds;

		//// Private Methods


		private void InnerRaiseTitleBarMenuOpeningEvent(DockingMenuEventArgs e) {
			if (e.RoutedEvent == null)
				e.RoutedEvent = TitleBarMenuOpeningEvent;
			if (e.Source == null)
				e.Source = this;

			this.OnTitleBarMenuOpening(e);
			this.RaiseEvent(e);
		}

		//// Protected Overridable Methods

		/// <summary>
		/// Returns a value indicating whether the control is activated.
		/// </summary>
		/// <returns><c>true</c> if the control is activated; otherwise, <c>false</c>.</returns>
		public override bool Activate() {
			return this.IsFocusWithin() || FocusHelper.SetFocusTo(this);
		}

		/// <inheritdoc />
		protected override Visual GetParentElementForRelativePointerLocation() {
			var result = base.GetParentElementForRelativePointerLocation();

			// Get the attached ScrollViewer (MDI support)
			if (result is Panel resultPanel) {
				var resultPanelScrollViewer = resultPanel.FindAncestorOfType<ScrollViewer>();
				if ((resultPanelScrollViewer != null) && (resultPanelScrollViewer.GetVisualParent() is StandardMdiItemsControl))
					return resultPanelScrollViewer;
			}

			return result;
		}

		/// <summary>
		/// Occurs when the title bar menu is opening.
		/// </summary>
		/// <param name="e">This event's data.</param>
		protected sealed override void OnTitleBarMenuOpening(MenuEventArgs e) {
			// Create the docking menu event args
			var dockingMenuOpeningEventArgs = new DockingMenuEventArgs(DockingMenuKind.WindowControlContextMenu) {
				Cancel = e.Cancel,
				Menu = e.Menu
			};

			// Raise the event
			this.InnerRaiseTitleBarMenuOpeningEvent(dockingMenuOpeningEventArgs);

			// Update the event args
			e.Menu = dockingMenuOpeningEventArgs.Menu;
			e.Cancel = dockingMenuOpeningEventArgs.Cancel;

			// Call the base implementation
			base.OnTitleBarMenuOpening(e);
		}

		/// <summary>
		/// Occurs when the title bar menu is opening.
		/// </summary>
		/// <param name="e">This event's data.</param>
		protected virtual void OnTitleBarMenuOpening(DockingMenuEventArgs e) { }
	}
}
#endif
