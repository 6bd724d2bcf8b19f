namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="DockGuideBase"/>.
	/// </summary>
	public class DockGuideBaseAutomationPeer : ContentControlAutomationPeer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DockGuideBaseAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public DockGuideBaseAutomationPeer(DockGuideBase owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.Custom;
		}

		/// <summary>
		/// Gets the automation identifier for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </summary>
		/// <returns>
		/// The automation identifier for the element associated with the UIElement that is associated with this UIElementAutomationPeer.
		/// </returns>
		protected override string GetAutomationIdCore()
		{
			var result = "DockGuide";

			if (Owner is DockGuideBase dockGuide)
			{
				var sideDescription = dockGuide.Side switch
				{
					global::Avalonia.Controls.Dock.Left => "Left",
					global::Avalonia.Controls.Dock.Top => "Top",
					global::Avalonia.Controls.Dock.Right => "Right",
					global::Avalonia.Controls.Dock.Bottom => "Bottom",
					_ => "Center",
				};
				result += $"{(dockGuide.IsInner ? "Inner" : "Outer")}{sideDescription}";
				if (dockGuide.Target is IMdiHost || dockGuide.Target is TabbedMdiContainer)
					result += $"Mdi";
			}

			return result;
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
			var result = "dock guide";
			if (Owner is DockGuideBase dockGuide)
			{
				var sideDescription = dockGuide.Side switch
				{
					global::Avalonia.Controls.Dock.Left => "left",
					global::Avalonia.Controls.Dock.Top => "top",
					global::Avalonia.Controls.Dock.Right => "right",
					global::Avalonia.Controls.Dock.Bottom => "bottom",
					_ => "center",
				};
				result += $"{(dockGuide.IsInner ? " inner " : " outer ")}{sideDescription}";
				if (dockGuide.Target is IMdiHost || dockGuide.Target is TabbedMdiContainer)
					result += $" in mdi";
			}

			return result;
		}
	}
}
