using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.VisualTree;
using QuaneniaSoftware.Properties.Bars;
using QuaneniaSoftware.UI.Avalonia.Input;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Bars;

public partial class Ribbon {

	#region Events

	/// <summary>Occurs when a copy of a control is being added to the quick access toolbar; a handler may replace the copy or cancel.</summary>
	public event EventHandler<RibbonQuickAccessToolBarItemAddingEventArgs>? QuickAccessToolBarItemAdding { add => AddHandler(QuickAccessToolBarItemAddingEvent, value); remove => RemoveHandler(QuickAccessToolBarItemAddingEvent, value); }

	/// <summary>Occurs when a copy of a control was added to the quick access toolbar.</summary>
	public event EventHandler<RibbonQuickAccessToolBarItemAddedEventArgs>? QuickAccessToolBarItemAdded { add => AddHandler(QuickAccessToolBarItemAddedEvent, value); remove => RemoveHandler(QuickAccessToolBarItemAddedEvent, value); }

	#endregion

	#region Quick access toolbar

	/// <summary>
	/// Adds a copy of the specified control to the quick access toolbar, unless a handler of <see cref="QuickAccessToolBarItemAdding"/> cancels it.
	/// </summary>
	/// <param name="source">The control to copy.</param>
	/// <returns><see langword="true"/> if an item was added; otherwise, <see langword="false"/>.</returns>
	internal bool AddToQuickAccessToolBar(Control source) {
		if ((this.QuickAccessToolBar is not { } toolBar) || (CreateQuickAccessToolBarItem(source) is not { } item))
			return false;

		// Raised on the source, so that handlers see it as the source, and bubbling up to the ribbon; on the ribbon for a source in a popup
		var raiser = this.IsVisualAncestorOf(source) ? source : this;
		var addingArgs = new RibbonQuickAccessToolBarItemAddingEventArgs(QuickAccessToolBarItemAddingEvent, source, item);
		raiser.RaiseEvent(addingArgs);
		if (addingArgs.Cancel)
			return false;

		toolBar.Items.Add(addingArgs.Item);
		raiser.RaiseEvent(new RibbonQuickAccessToolBarItemAddedEventArgs(QuickAccessToolBarItemAddedEvent, source, addingArgs.Item));
		return true;
	}

	/// <summary>
	/// Returns a copy of a control for the quick access toolbar: a button of the same kind with the same key, label, icons and command (a toggle
	/// button stays checked along with the control), a popup button whose menu holds the items of the control, or <see langword="null"/> for a
	/// control that cannot be copied.
	/// </summary>
	private static Control? CreateQuickAccessToolBarItem(Control source) {
		var item = source switch {
			BarButton or BarPopupButton => (Control?)Activator.CreateInstance(source.GetType()),
			BarMenuItem { HasSubMenu: false, IsCheckable: true } => new BarToggleButton(),
			BarMenuItem { HasSubMenu: false } => new BarButton(),
			RibbonGroup => new BarPopupButton(),
			_ => null,
		};
		if (item is null)
			return null;

		BarControlService.SetKey(item, BarControlService.GetKey(source));
		BarControlService.SetLabel(item, BarControlService.GetLabel(source));
		foreach (var property in new AvaloniaProperty[] { BarControlService.SmallIconProperty, BarControlService.MediumIconProperty, BarControlService.LargeIconProperty })
			item.SetValue(property, source.GetValue(property));
		var (command, commandParameter) = GetCommand(source);
		switch (item) {
			case BarButton button:
				button.Command = command;
				button.CommandParameter = commandParameter;
				break;
			case BarSplitButton splitButton:
				splitButton.Command = command;
				splitButton.CommandParameter = commandParameter;
				break;
		}

		if (item is BarToggleButton)
			item.BindToProperty(BarToggleButton.IsCheckedProperty, source, BarControlService.IsCheckedProperty, BindingMode.TwoWay);
		if ((item is BarPopupButton popupButton) && (source is ItemsControl itemsControl))
			AddMenuItemsForControls(popupButton.Items, itemsControl.Items, new List<IDisposable>());
		return item;
	}

	/// <summary>
	/// Returns the control that a context menu request within the ribbon is for: the source or its nearest ancestor that is an item of the quick
	/// access toolbar or can be copied to it.
	/// </summary>
	private Control? GetQuickAccessToolBarMenuTarget(Control source) {
		foreach (var visual in source.GetSelfAndVisualAncestors()) {
			if ((visual == this) || (visual is not Control control))
				break;
			if ((this.QuickAccessToolBar?.Items.Contains(control) == true) || BarControlService.GetCanCloneToRibbonQuickAccessToolBar(control))
				return control;
		}

		return null;
	}

	private bool IsInQuickAccessToolBar(Control control) {
		var key = BarControlService.GetKey(control);
		return this.QuickAccessToolBar?.Items.OfType<Control>().Any(c => BarControlService.GetKey(c) == key) == true;
	}

	private BarMenuItem CreateQuickAccessToolBarLocationMenuItem()
		=> CreateMenuItem(SR.GetString((this.QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above) ? SRName.UIQuickAccessToolBarShowBelowText : SRName.UIQuickAccessToolBarShowAboveText),
			() => this.SetCurrentValue(QuickAccessToolBarLocationProperty,
				(this.QuickAccessToolBarLocation == RibbonQuickAccessToolBarLocation.Above) ? RibbonQuickAccessToolBarLocation.Below : RibbonQuickAccessToolBarLocation.Above));

	#endregion

	#region Menu items

	/// <summary>
	/// Returns a menu item that runs an action; a checkable one when <paramref name="isChecked"/> is given.
	/// </summary>
	private static BarMenuItem CreateMenuItem(string? label, Action action, bool? isChecked = null, MenuItemToggleType toggleType = MenuItemToggleType.CheckBox) {
		var item = MenuHelper.CreateBarMenuItem((string?)null, label ?? string.Empty, new DelegateCommand<object?>(_ => action()), isChecked: isChecked);
		if (isChecked.HasValue)
			item.ToggleType = toggleType;
		return item;
	}

	private static BarMenuHeading CreateMenuHeading(string? label) {
		var heading = new BarMenuHeading();
		BarControlService.SetLabel(heading, label);
		return heading;
	}

	/// <summary>
	/// Adds menu items that stand for controls to a menu: a button runs the command of its control, a toggle button becomes a checkable item
	/// that stays checked along with it, a popup button a submenu of its items; the items of control groups are added in their place.
	/// </summary>
	/// <param name="items">The items of the menu.</param>
	/// <param name="controls">The controls.</param>
	/// <param name="bindings">Receives the bindings that tie the menu items to their controls.</param>
	private static void AddMenuItemsForControls(IList items, IEnumerable controls, List<IDisposable> bindings) {
		foreach (var control in controls.OfType<Control>()) {
			switch (control) {
				case RibbonControlGroup or RibbonMultiRowControlGroup:
					AddMenuItemsForControls(items, ((ItemsControl)control).Items, bindings);
					break;
				case BarSeparator or BarMenuSeparator:
					items.Add(new BarMenuSeparator());
					break;
				case BarMenuHeading heading:
					items.Add(CreateMenuHeading(BarControlService.GetLabel(heading)));
					break;
				case BarButton or BarPopupButton or BarMenuItem:
					var (command, commandParameter) = GetCommand(control);
					var item = MenuHelper.CreateBarMenuItem(control, BarControlService.GetLabel(control) ?? string.Empty, command, commandParameter);
					BarControlService.SetSmallIcon(item, BarControlService.GetSmallIcon(control));
					if ((control is BarToggleButton) || (control is BarMenuItem { IsCheckable: true })) {
						// The item is checked along with its control; a click toggles both, then runs the command
						item.ToggleType = (control as BarMenuItem)?.ToggleType ?? MenuItemToggleType.CheckBox;
						bindings.Add(item.BindToProperty(MenuItem.IsCheckedProperty, control, BarControlService.IsCheckedProperty, BindingMode.TwoWay));
					}
					if (control is BarPopupButton or BarMenuItem)
						AddMenuItemsForControls(item.Items, ((ItemsControl)control).Items, bindings);
					items.Add(item);
					break;
			}
		}
	}

	private static (ICommand? Command, object? CommandParameter) GetCommand(Control control) => control switch {
		Button button => (button.Command, button.CommandParameter),
		MenuItem menuItem => (menuItem.Command, menuItem.CommandParameter),
		BarSplitButton splitButton => (splitButton.Command, splitButton.CommandParameter),
		_ => (null, null),
	};

	#endregion

}
