namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Automation.Provider;
	using global::Avalonia.Controls;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="StandardSwitcher"/>.  
	/// </summary>
	public class StandardSwitcherAutomationPeer : ControlAutomationPeer, ISelectionProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StandardSwitcherAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public StandardSwitcherAutomationPeer(StandardSwitcher owner)
			: base(owner)
		{
		}

		#region ISelectionProvider Implementation

		bool ISelectionProvider.CanSelectMultiple
		{
			get { return false; }
		}

		bool ISelectionProvider.IsSelectionRequired
		{
			get { return true; }
		}

		IReadOnlyList<AutomationPeer> ISelectionProvider.GetSelection()
		{
			var list = new List<AutomationPeer>();

			if (Owner is StandardSwitcher switcher)
			{
				if (switcher.GetStackPanel() is Grid switcherContentGrid)
				{
					foreach (StandardSwitcherItem item in switcherContentGrid.Children.OfType<StandardSwitcherItem>())
					{
						if (item?.IsSelected == true)
						{
							var peer = CreatePeerForElement(item);
							if (peer != null)
								list.Add(peer);
						}
					}
				}
			}

			return list.AsReadOnly();
		}

		#endregion

		/// <summary>
		/// Notifies the <see cref="AutomationPeer"/> that a change has been made by a public method or property that the value of the selection has changed.
		/// </summary>
		internal void NotifySelectionChanged()
		{
			RaisePropertyChangedEvent(SelectionPatternIdentifiers.SelectionProperty, null, null);
		}

		/// <summary>
		/// Returns the control type for the element that is associated with the UI Automation peer.
		/// </summary>
		/// <returns>
		/// A value of the enumeration.
		/// </returns>
		protected override AutomationControlType GetAutomationControlTypeCore()
		{
			return AutomationControlType.List;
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

			if (Owner is StandardSwitcher switcher)
			{
				if (switcher.GetStackPanel() is Grid switcherContentGrid)
				{
					foreach (StandardSwitcherItem item in switcherContentGrid.Children.OfType<StandardSwitcherItem>())
					{
						if (item != null)
						{
							var peer = CreatePeerForElement(item);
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
			return "standard switcher";
		}

		/// <summary>
		/// Gets the text label of the automation peer.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> containing a label for the control represented by this <see cref="AutomationPeer"/>.
		/// </returns>
		protected override string? GetNameCore()
		{
			return "Switcher";
		}
	}
}
