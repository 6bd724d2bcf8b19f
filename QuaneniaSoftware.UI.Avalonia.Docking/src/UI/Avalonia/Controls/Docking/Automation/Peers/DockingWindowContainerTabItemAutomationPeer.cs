namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using System.Collections.Generic;
	using global::Avalonia;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="DockingWindowContainerTabItem"/>.
	/// </summary>
	public class DockingWindowContainerTabItemAutomationPeer : ContentControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockingWindowContainerTabItemAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public DockingWindowContainerTabItemAutomationPeer(DockingWindowContainerTabItem owner)
			: base(owner)
		{
		}

		private AutomationPeer? GetWindowPeer()
		{
			if (Owner.Content is DockingWindow dockingWindow)
				return CreatePeerForElement(dockingWindow);
			return null;
		}

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.TabItem;
		}

		/// <summary>
		/// Gets the automation identifier for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </summary>
		/// <returns>
		/// The automation identifier for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </returns>
		protected override string? GetAutomationIdCore()
		{
			var automationId = GetWindowPeer()?.GetAutomationId();
			if (!string.IsNullOrEmpty(automationId))
				return automationId + "Tab";

			return base.GetAutomationIdCore();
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

			var owner = base.GetChildrenCore();
			if (owner != null)
			{
				foreach (var item in owner)
				{
					if ((item != null) && (item.GetAutomationControlType() == AutomationControlType.Button))
					{
						children ??= new List<AutomationPeer>();
						children.Add(item);
					}
				}
			}

			var windowPeer = GetWindowPeer();
			if (windowPeer != null)
			{
				children ??= new List<AutomationPeer>();
				children.Add(windowPeer);
			}

			return children?.AsReadOnly();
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

		/// <summary>
		/// Gets the text label of the automation peer.
		/// </summary>
		/// <returns>
		/// A <see langword="string" /> containing a label for the control represented by this <see cref="AutomationPeer" />.
		/// </returns>
		protected override string? GetNameCore()
		{
			var text = (Owner as DockingWindowContainerTabItem)?.Header as string;
			if (!string.IsNullOrEmpty(text))
				return text;
			return base.GetNameCore();
		}

		/// <summary>
		/// Gets a name of the <see cref="AutomationControlType" /> that is returned by <see cref="AutomationPeer.GetAutomationControlTypeCore" />.
		/// </summary>
		/// <returns>
		/// A <see langword="string" /> that contains the control type.
		/// </returns>
		protected override string? GetLocalizedControlTypeCore()
		{
			return "docking window container tab";
		}
	}
}
