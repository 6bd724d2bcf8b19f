namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Avalonia;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="DockingWindowContainerBase"/>.  
	/// </summary>
	public abstract class DockingWindowContainerBaseAutomationPeer : ControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockingWindowContainerBaseAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		protected DockingWindowContainerBaseAutomationPeer(DockingWindowContainerBase owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the <see cref="AutomationControlType" /> enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Tab;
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
				s = GetClassNameCore();

				AutomationPeer child = this;
				var current = GetParent();
				while (current != null)
				{
					var isSplitContainer = current is SplitContainerAutomationPeer;
					var isWorkspace = current is WorkspaceAutomationPeer;
					var isDockHost = current is DockHostAutomationPeer;
					var isDockSite = current is DockSiteAutomationPeer;
					if (!(isDockHost || isSplitContainer || isWorkspace || isDockSite))
						break;

					var parentAutomationId = current.GetAutomationId();
					var hasAutomationId = !string.IsNullOrEmpty(parentAutomationId);
					if (!hasAutomationId)
						parentAutomationId = current.GetClassName();

					if (isSplitContainer)
					{
						var index = current.GetChildren().ToList().IndexOf(child);
						if (index != -1)
							parentAutomationId += $"[{index}]";
					}

					s = $"{parentAutomationId}__{s}";
					if (hasAutomationId || isDockSite)
						break;

					child = current;
					current = child.GetParent();
				}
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
			var result = base.GetChildrenCore()?.OfType<TitleBarPanelAutomationPeer>().Cast<AutomationPeer>().ToList();

			if (this.Owner is DockingWindowContainerBase container)
			{
				// Add peer for any panel used for a tab strip
				var panel = container.TabControl?.ItemsPanelRoot;
				if (panel != null)
				{
					if (panel.Children.OfType<Visual>().Any(x => x.IsVisible))
					{
						var peer = CreatePeerForElement(panel);
						if (peer != null)
						{
							result ??= new List<AutomationPeer>();
							result.Add(peer);
						}
					}
				}

				// Add peers for each tab item, or for each docking window when there are no tab items
				var tabItems = container.GetAllTabItems().ToArray();
				if (tabItems.Length > 0)
				{
					foreach (var item in tabItems)
					{
						if (item != null)
						{
							var peer = CreatePeerForElement(item);
							if (peer != null)
							{
								result ??= new List<AutomationPeer>();
								result.Add(peer);
							}
						}
					}
				}
				else
				{
					foreach (var item in container.WindowsCore)
					{
						if (item != null)
						{
							var peer = CreatePeerForElement(item);
							if (peer != null)
							{
								result ??= new List<AutomationPeer>();
								result.Add(peer);
							}
						}
					}
				}
			}
			
			return result?.AsReadOnly();
		}

		/// <summary>
		/// Gets the name of the control that is associated with automation.
		/// </summary>
		/// <returns>
		/// The name of the control as a <see langword="string"/>.
		/// </returns>
		protected override string? GetClassNameCore()
		{
			return this.Owner.GetType().Name;
		}
	}
}
