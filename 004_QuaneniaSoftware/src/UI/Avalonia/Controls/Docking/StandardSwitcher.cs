using System.Linq;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the switcher that lists the tool windows and documents of a <see cref="DockSite"/> and activates the chosen one.
	/// </summary>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_Items", typeof(Grid))]
	public class StandardSwitcher : TemplatedControl
	{
		private Grid itemsGrid;

		/// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
		public static readonly StyledProperty<bool> IsOpenProperty = AvaloniaProperty.Register<StandardSwitcher, bool>(nameof(IsOpen));

		/// <summary>Gets or sets whether the switcher is open.</summary>
		public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

		/// <summary>Gets the selected item.</summary>
		public StandardSwitcherItem SelectedItem { get; private set; }

		/// <summary>Closes the switcher and activates the window of the selected item.</summary>
		public void Close()
		{
			IsOpen = false;
			SelectedItem?.ContextWindow?.Activate(true);
		}

		/// <summary>Gets the grid that holds the items.</summary>
		public Grid GetStackPanel() => itemsGrid;

		/// <summary>Selects the item.</summary>
		public void SelectTool(StandardSwitcherItem item)
		{
			foreach (var other in itemsGrid?.Children.OfType<StandardSwitcherItem>() ?? Enumerable.Empty<StandardSwitcherItem>())
				other.IsSelected = other == item;
			SelectedItem = item;
			(ControlAutomationPeer.FromElement(this) as StandardSwitcherAutomationPeer)?.NotifySelectionChanged();
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			itemsGrid = e.NameScope.Find<Grid>("PART_Items");
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new StandardSwitcherAutomationPeer(this);
	}
}
