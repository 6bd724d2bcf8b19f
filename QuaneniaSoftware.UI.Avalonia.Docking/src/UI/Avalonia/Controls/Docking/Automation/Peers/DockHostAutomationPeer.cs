namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Controls;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="DockHost"/>.
	/// </summary>
	public class DockHostAutomationPeer : ControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockHostAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public DockHostAutomationPeer(DockHost owner)
			: base(owner)
		{
		}

		private static void AddChildPeersFromAutoHideTabStrip(ref List<AutomationPeer>? children, AutoHideTabStrip? autoHideTabStrip)
		{
			if (autoHideTabStrip != null)
			{
				foreach (var item in autoHideTabStrip.Items.OfType<ToolWindowContainer>())
				{
					if (item != null)
					{
						if (autoHideTabStrip.ContainerFromItem(item) is AutoHideTabGroup autoHideTabGroup)
						{
							var peer = CreatePeerForElement(autoHideTabGroup);
							if (peer != null)
							{
								children ??= new List<AutomationPeer>();
								children.Add(peer);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="AutomationPeer.ChildrenChanged"/> event.
		/// </summary>
		internal void OnChildrenChanged()
		{
			RaiseChildrenChangedEvent();
		}

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Group;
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

			if (GetParent() is DockSiteAutomationPeer parent)
			{
				var parentAutomationId = parent.GetAutomationId();
				if (string.IsNullOrEmpty(parentAutomationId))
					parentAutomationId = parent.GetClassName();

				s = $"{parentAutomationId}.{s}";
			}

			return s;
		}

		/// <summary>
		/// Gets the collection of child elements of the <see cref="AvaloniaObject"/> type that are associated with this <see cref="AutomationPeer"/>.
		/// </summary>
		/// <returns>
		/// The collection of child elements.
		/// </returns>
		protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		{
			List<AutomationPeer>? children = null;

			if (this.Owner is DockHost dockHost)
			{
				// Add peers for the auto-hide tab groups on each side
				AddChildPeersFromAutoHideTabStrip(ref children, dockHost.LeftTabStrip);
				AddChildPeersFromAutoHideTabStrip(ref children, dockHost.TopTabStrip);
				AddChildPeersFromAutoHideTabStrip(ref children, dockHost.RightTabStrip);
				AddChildPeersFromAutoHideTabStrip(ref children, dockHost.BottomTabStrip);

				// Add child control peers
				if (dockHost.Child != null)
				{
					var peer = CreatePeerForElement(dockHost.Child);
					if (peer != null)
					{
						children ??= new List<AutomationPeer>();
						children.Add(peer);
					}
				}
				if (dockHost.IsAutoHidePopupOpen)
				{
					if (dockHost.DockSite?.IsAutoHidePopupAllowed() == true)
					{
						var popupHost = dockHost.AutoHidePopupHost;
						if (popupHost != null)
						{
							var peer = CreatePeerForElement(popupHost);
							if (peer != null)
							{
								children ??= new List<AutomationPeer>();
								children.Add(peer);
							}
						}
					}
				}
			}

			return children?.AsReadOnly();
		}

		/// <summary>
		/// Gets the name of the control that is associated with automation.
		/// </summary>
		/// <returns>
		/// The name of the control as a string.
		/// </returns>
		protected override string? GetClassNameCore()
		{
			return this.Owner.GetType().Name;
		}

		/// <summary>
		/// Gets a name of the <see cref="AutomationControlType"/> that is returned by <see cref="AutomationPeer.GetAutomationControlTypeCore"/>.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> that contains the control type.
		/// </returns>
		protected override string? GetLocalizedControlTypeCore()
		{
			return "dock host";
		}
	}
}
