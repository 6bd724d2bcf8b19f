using Avalonia.Automation.Peers; 
using Avalonia.Controls; 
using Avalonia.Input; 
using Avalonia.VisualTree; 

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars.Primitives { 
	/// <summary>
	/// Represents an overflow button for a <see cref="StandaloneToolBar"/>.
	/// </summary>
	public class StandaloneToolBarOverflowButton : BarButton { 

		private Control scopedControl; 

		/// <summary>
		/// Initializes static members of the <see cref="StandaloneToolBarOverflowButton"/> class.
		/// </summary>
		static StandaloneToolBarOverflowButton() { 
			ScreenTipService.ConfigureScreenTipProperties<StandaloneToolBarOverflowButton>(); 
		} 

		/// <summary>
		/// Returns class-specific <see cref="AutomationPeer"/> implementations for the Avalonia automation infrastructure.
		/// </summary>
		/// <returns>The class-specific <see cref="AutomationPeer"/> subclass to return.</returns>
		protected override AutomationPeer OnCreateAutomationPeer() { 
			return new Automation.Peers.StandaloneToolBarOverflowButtonAutomationPeer(this); 
		} 

		/// <summary>
		/// Called when the <see cref="BarButton.Flyout"/> has closed.
		/// </summary>
		protected override void OnFlyoutClosed() { 
			base.OnFlyoutClosed(); 
			if (this.scopedControl != null) { 
				KeyTipService.Current.UpdateAttachedInputEvents(this.scopedControl, false); 
				this.scopedControl = null; 
			} 
		} 

		/// <summary>
		/// Called when the <see cref="BarButton.Flyout"/> has opened.
		/// </summary>
		protected override void OnFlyoutOpened() { 
			base.OnFlyoutOpened(); 

			if (this.Flyout is Flyout flyout) { 
				if (flyout.Content is Control contentControl) { 
					this.scopedControl = contentControl; 
					KeyTipService.Current.UpdateAttachedInputEvents(this.scopedControl, true); 
				} 
			} 
		} 

		/// <summary>
		/// Occurs when a target <see cref="KeyTip"/> has been invoked (either via a final <see cref="KeyGesture"/> or by clicking it).
		/// </summary>
		/// <param name="e">The <see cref="KeyTipInvokedEventArgs"/> instance containing the event data.</param>
		protected override void OnKeyTipInvoked(KeyTipInvokedEventArgs e) { 
			if (e.Source == this) { 
				this.GetFirstFocusableVisualDescendant()?.Focus(); 
				this.OpenFlyout(); 
				e.Handled = true; 
				e.TargetScope = (this.Flyout as Flyout)?.Content as Control; 
				e.PopScopeAction = () => { 
					this.GetFirstFocusableVisualDescendant()?.Focus(); 
					this.CloseFlyout(); 
					this.Focus(); 
				}; 
			} 
		} 

		/// <summary>
		/// Occurs when one of the visible <see cref="KeyTip"/> objects is active and a new <see cref="KeyTip"/> is getting open.
		/// </summary>
		/// <param name="e">The <see cref="KeyTipOpeningEventArgs"/> instance containing the event data.</param>
		protected override void OnKeyTipOpening(KeyTipOpeningEventArgs e) { 
			if (e.Source == this) { 
				e.IsVisible = this.IsEnabled; 
			} 
			base.OnKeyTipOpening(e); 
		} 
	} 

} 
