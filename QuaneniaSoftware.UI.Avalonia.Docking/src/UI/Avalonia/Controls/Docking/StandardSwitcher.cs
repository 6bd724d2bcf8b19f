using System;
using System.Collections.Generic;
using System.Linq;
using QuaneniaSoftware.Properties.Docking;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Automation.Peers;
using QuaneniaSoftware.UI.Avalonia.Controls.Docking.Primitives;
using global::Avalonia;
using global::Avalonia.Automation.Peers;
using global::Avalonia.Controls;
using global::Avalonia.Controls.Primitives;
using global::Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Docking
{
	/// <summary>
	/// Represents the switcher that lists the tool windows and documents of a <see cref="DockSite"/> and activates the chosen one.
	/// </summary>
	/// <remarks>
	/// The site opens it on Ctrl+Tab. Tab and Shift+Tab move through the windows in the order they were last active, the arrow keys move
	/// within and between the two columns, releasing Ctrl activates the selected window; the switcher also closes when it loses focus.
	/// </remarks>
	[global::Avalonia.Controls.Metadata.TemplatePart("PART_Items", typeof(Grid))]
	public class StandardSwitcher : TemplatedControl
	{
		private readonly List<StandardSwitcherItem> items = new List<StandardSwitcherItem>();
		private Grid itemsGrid;

		/// <summary>Identifies the <see cref="IsOpen"/> property.</summary>
		public static readonly StyledProperty<bool> IsOpenProperty = AvaloniaProperty.Register<StandardSwitcher, bool>(nameof(IsOpen));

		static StandardSwitcher()
		{
			FocusableProperty.OverrideDefaultValue<StandardSwitcher>(true);
			IsOpenProperty.Changed.AddClassHandler<StandardSwitcher>((x, _) => x.OnIsOpenChanged());
		}

		/// <summary>Initializes a new instance of the <see cref="StandardSwitcher"/> class.</summary>
		public StandardSwitcher()
		{
			IsVisible = false;
		}

		/// <summary>Gets or sets whether the switcher is open.</summary>
		public bool IsOpen { get => GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

		private StandardSwitcherItem SelectedItem { get; set; }

		/// <summary>Closes the switcher and activates the window of the selected item.</summary>
		public void Close()
		{
			IsOpen = false;
			SelectedItem?.ContextWindow?.Activate(true);
		}

		/// <summary>Gets the grid that holds the items.</summary>
		public Grid GetStackPanel() => itemsGrid;

		/// <summary>Moves the selection through the windows in the order they were last active.</summary>
		internal void MoveSelection(int delta)
		{
			if (items.Count > 0)
				SelectTool(items[((items.IndexOf(SelectedItem) + delta) % items.Count + items.Count) % items.Count]);
		}

		/// <summary>Selects the item.</summary>
		public void SelectTool(StandardSwitcherItem item)
		{
			foreach (var other in itemsGrid?.Children.OfType<StandardSwitcherItem>() ?? Enumerable.Empty<StandardSwitcherItem>())
				other.IsSelected = other == item;
			SelectedItem = item;
			(ControlAutomationPeer.FromElement(this) as StandardSwitcherAutomationPeer)?.NotifySelectionChanged();
		}

		/// <summary>Fills the grid with a column of tool windows and a column of documents, each in the order they were last active.</summary>
		private void Populate()
		{
			items.Clear();
			SelectedItem = null;
			if (itemsGrid == null)
				return;
			itemsGrid.Children.Clear();
			itemsGrid.RowDefinitions.Clear();
			itemsGrid.ColumnDefinitions = new ColumnDefinitions("Auto,Auto");
			var windows = ((TemplatedParent as DockSite)?.GetOpenWindows() ?? Enumerable.Empty<DockingWindow>()).OrderByDescending(x => x.LastActiveDateTime).ToArray();
			var columns = new[]
			{
				(Header: SRName.UIStandardSwitcherToolWindowsText, Windows: windows.Where(x => x.StateCore != DockingWindowState.Document).ToArray()),
				(Header: SRName.UIStandardSwitcherDocumentsText, Windows: windows.Where(x => x.StateCore == DockingWindowState.Document).ToArray()),
			};
			for (var row = 0; row <= columns.Max(x => x.Windows.Length); row++)
				itemsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
			for (var column = 0; column < columns.Length; column++)
			{
				var header = new TextBlock { Text = StringResources.GetString(columns[column].Header), FontWeight = global::Avalonia.Media.FontWeight.SemiBold, Margin = new Thickness(6, 2, 24, 4) };
				Grid.SetColumn(header, column);
				itemsGrid.Children.Add(header);
				for (var row = 0; row < columns[column].Windows.Length; row++)
				{
					var item = new StandardSwitcherItem { DataContext = columns[column].Windows[row] };
					Grid.SetColumn(item, column);
					Grid.SetRow(item, row + 1);
					itemsGrid.Children.Add(item);
				}
			}
			items.AddRange(windows.Select(window => itemsGrid.Children.OfType<StandardSwitcherItem>().First(x => x.ContextWindow == window)));
			if (items.Count > 0)
				SelectTool(items[0]);
		}

		private void OnIsOpenChanged()
		{
			IsVisible = IsOpen;
			if (IsOpen)
			{
				ApplyTemplate();
				Populate();
				Focus();
			}
		}

		/// <inheritdoc/>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
		{
			base.OnApplyTemplate(e);
			itemsGrid = e.NameScope.Find<Grid>("PART_Items");
		}

		/// <inheritdoc/>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (!IsOpen || e.Handled || SelectedItem == null)
				return;
			var column = Grid.GetColumn(SelectedItem);
			var columnItems = items.Where(x => Grid.GetColumn(x) == column).OrderBy(Grid.GetRow).ToList();
			var index = columnItems.IndexOf(SelectedItem);
			switch (e.Key)
			{
				case Key.Tab:
					MoveSelection(e.KeyModifiers.HasFlag(KeyModifiers.Shift) ? -1 : 1);
					break;
				case Key.Down:
				case Key.Up:
					SelectTool(columnItems[(index + (e.Key == Key.Down ? 1 : columnItems.Count - 1)) % columnItems.Count]);
					break;
				case Key.Left:
				case Key.Right:
					var row = Grid.GetRow(SelectedItem);
					SelectTool(items.Where(x => Grid.GetColumn(x) != column).OrderBy(x => Math.Abs(Grid.GetRow(x) - row)).FirstOrDefault() ?? SelectedItem);
					break;
				default:
					return;
			}
			e.Handled = true;
		}

		/// <inheritdoc/>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (IsOpen && (e.Key is Key.LeftCtrl or Key.RightCtrl || !e.KeyModifiers.HasFlag(KeyModifiers.Control)))
			{
				e.Handled = true;
				Close();
			}
		}

		/// <inheritdoc/>
		protected override void OnLostFocus(global::Avalonia.Interactivity.RoutedEventArgs e)
		{
			base.OnLostFocus(e);
			if (!IsKeyboardFocusWithin)
				IsOpen = false;
		}

		/// <inheritdoc/>
		protected override AutomationPeer OnCreateAutomationPeer() => new StandardSwitcherAutomationPeer(this);
	}
}
