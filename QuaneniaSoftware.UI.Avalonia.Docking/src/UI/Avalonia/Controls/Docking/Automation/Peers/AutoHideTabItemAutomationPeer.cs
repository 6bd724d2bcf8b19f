namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using global::Avalonia;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Automation.Provider;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
	using QuaneniaSoftware.UI.Avalonia.Data;

	/// <summary>
	/// Performs Automation peer handling for an <see cref="AutoHideTabItem"/>.
	/// </summary>
	public class AutoHideTabItemAutomationPeer : ContentControlAutomationPeer, IInvokeProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AutoHideTabItemAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public AutoHideTabItemAutomationPeer(AutoHideTabItem owner)
			: base(owner)
		{
		}

		#region IInvokeProvider Implementation

		void IInvokeProvider.Invoke()
		{
			if (!IsEnabled())
				throw new ElementNotEnabledException();

			var dockingWindow = Owner.DataContext as DockingWindow;
			if ((dockingWindow != null) && (dockingWindow.DockSite != null))
				dockingWindow.Activate(true);
		}

		#endregion

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Button;
		}

		/// <summary>
		/// Gets the automation identifier for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </summary>
		/// <returns>
		/// The automation identifier for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </returns>
		protected override string GetAutomationIdCore()
		{
			string s = base.GetAutomationIdCore();
			if (string.IsNullOrEmpty(s))
			{
				if (Owner.GetValue(StyledElement.DataContextProperty) is DockingWindow dockingWindow)
				{
					if (GetParent() is AutoHideTabGroupAutomationPeer parent)
					{
						if (string.IsNullOrEmpty(s))
						{
							if (parent.Owner is AutoHideTabGroup tabGroup)
							{
								int index = tabGroup.Items.IndexOf(dockingWindow);
								s = $"AutoHideTabItem[{index}]";
							}
						}

						string prefix = parent.GetAutomationId();
						if (!string.IsNullOrEmpty(prefix))
							s = $"{prefix}.{s}";
					}
				}
			}

			return s;
		}

		/// <summary>
		/// Gets the help text for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </summary>
		/// <returns>
		/// The help text for the element.
		/// </returns>
		protected override string GetHelpTextCore()
		{
			var text = (Owner.DataContext as DockingWindow)?.Title;
			if (!string.IsNullOrEmpty(text))
				return text;
			return base.GetHelpTextCore();
		}

		/// <summary>
		/// Gets a name of the <see cref="AutomationControlType" /> that is returned by <see cref="AutomationPeer.GetAutomationControlTypeCore" />.
		/// </summary>
		/// <returns>
		/// A <see langword="string" /> that contains the control type.
		/// </returns>
		protected override string GetLocalizedControlTypeCore()
		{
			return "auto-hide tab item";
		}

		/// <summary>
		/// Gets the text label of the automation peer.
		/// </summary>
		/// <returns>
		/// A <see langword="string" /> containing a label for the control represented by this <see cref="AutomationPeer" />.
		/// </returns>
		protected override string GetNameCore()
		{
			var text = (Owner.DataContext as DockingWindow)?.Title;
			if (!string.IsNullOrEmpty(text))
				return text;
			return base.GetNameCore();
		}
	}
}
