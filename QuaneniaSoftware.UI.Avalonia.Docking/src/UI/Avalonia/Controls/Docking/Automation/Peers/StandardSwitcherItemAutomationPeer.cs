namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers
{
	using System;
	using System.Collections.Generic;
	using global::Avalonia;
	using global::Avalonia.Automation;
	using global::Avalonia.Automation.Peers;
	using global::Avalonia.Automation.Provider;
	using global::Avalonia.Controls;
	using global::Avalonia.Controls.Primitives;
	using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;

	/// <summary>
	/// Performs Automation peer handling for a <see cref="StandardSwitcherItem"/>.
	/// </summary>
	public class StandardSwitcherItemAutomationPeer : ControlAutomationPeer, IInvokeProvider, ISelectionItemProvider
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="StandardSwitcherItemAutomationPeer"/> class.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <exception cref="ArgumentNullException"><paramref name="owner"/> is <see langword="null"/>.</exception>
		public StandardSwitcherItemAutomationPeer(StandardSwitcherItem owner)
			: base(owner)
		{
		}

		#region ISelectionItemProvider Implementation

		/// <summary>
		/// Gets a value indicating whether an element is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return Owner.GetValue(StandardSwitcherItem.IsSelectedProperty); }
		}

		/// <summary>
		/// Gets the object that supports <see cref="ISelectionProvider"/> and acts as the container for the calling object.
		/// </summary>
		ISelectionProvider? ISelectionItemProvider.SelectionContainer
		{
			get
			{
				if ((Owner as StyledElement)?.Parent is Control c)
					return GetOrCreate(c).GetProvider<ISelectionProvider>();
				return null;
			}
		}

		void ISelectionItemProvider.AddToSelection()
		{
			if (!this.IsSelected)
				throw new InvalidOperationException();
		}

		void ISelectionItemProvider.RemoveFromSelection()
		{
			if (this.IsSelected)
				throw new InvalidOperationException();
		}

		void ISelectionItemProvider.Select()
		{
			EnsureEnabled();

			if ((Owner as StyledElement)?.Parent is SelectingItemsControl selector)
			{
				var index = selector.IndexFromContainer(Owner);
				if (index != -1)
					selector.SelectedIndex = index;
			}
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
			return AutomationControlType.ListItem;
		}

		/// <summary>
		/// Gets the collection of child elements of the <see cref="AvaloniaObject"/> type that are associated with this <see cref="AutomationPeer"/>.
		/// </summary>
		/// <returns>
		/// The collection of child elements.
		/// </returns>
		protected override IReadOnlyList<AutomationPeer>? GetChildrenCore()
		{
			return null;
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
		/// Gets the text that describes the functionality of the control.
		/// </summary>
		/// <returns>
		/// The text that describes the functionality of the control.
		/// </returns>
		protected override string? GetHelpTextCore()
		{
			if (Owner is StandardSwitcherItem item)
			{
				if (item.ContextWindow is DocumentWindow documentWindow)
				{
					if (!string.IsNullOrEmpty(documentWindow.FileName) && documentWindow.Title != documentWindow.FileName)
						return documentWindow.FileName;
				}
			}

			return base.GetHelpTextCore();
		}

		/// <summary>
		/// Gets a name of the <see cref="AutomationControlType"/> that is returned by <see cref="AutomationPeer.GetAutomationControlTypeCore"/>.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> that contains the control type.
		/// </returns>
		protected override string? GetLocalizedControlTypeCore()
		{
			return "standard switcher item";
		}

		/// <summary>
		/// Gets the text label of the automation peer.
		/// </summary>
		/// <returns>
		/// A <see langword="string"/> containing a label for the control represented by this <see cref="AutomationPeer"/>.
		/// </returns>
		protected override string? GetNameCore()
		{
			if (Owner is StandardSwitcherItem item)
			{
				var text = item.ContextWindow?.Title;
				if (text != null)
					return text;
			}

			return base.GetNameCore();
		}
		#region IInvokeProvider Implementation

		public void Invoke()
		{
			if (Owner is StandardSwitcherItem item)
			{
				if (item.ContextWindow != null)
					item.ContextWindow.Activate(true);
			}
		}

		#endregion
	}
}
