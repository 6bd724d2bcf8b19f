using System;
using System.ComponentModel;
using QuaneniaSoftware.UI.Avalonia.Controls.Automation.Peers;
using Avalonia.Automation.Peers;
using Avalonia.Controls;

namespace QuaneniaSoftware.UI.Avalonia.Controls.Primitives;

/// <summary>Contains the buttons for a <see cref="UserPromptControl"/>.</summary>
[ToolboxItem(false)]
public class UserPromptButtonItemsControl : ItemsControl
{
	/// <summary>
	/// Removes the result command from a button that was prepared by this control.
	/// </summary>
	private void ClearUserPromptButton(Control container, object? item)
	{
		if (container is Button button
			&& TemplatedParent is UserPromptControl userPromptControl
			&& button.Command == userPromptControl.SetResultCommand)
		{
			button.Command = null;
			if (Enum.TryParse<MessageBoxResult>(button.CommandParameter?.ToString(), out var result)
				&& result == UserPromptControl.GetButtonResult(button))
			{
				button.CommandParameter = null;
			}
		}
	}

	/// <summary>
	/// Assigns the result command to a button that has no command of its own.
	/// </summary>
	private void PrepareUserPromptButton(Control container, object? item)
	{
		if (container is Button button
			&& TemplatedParent is UserPromptControl userPromptControl
			&& button.Command is null)
		{
			if (button.CommandParameter is null)
				button.CommandParameter = UserPromptControl.GetButtonResult(button);

			button.Command = userPromptControl.SetResultCommand;
		}
	}

	/// <inheritdoc/>
	protected override void ClearContainerForItemOverride(Control container)
	{
		ClearUserPromptButton(container, container.DataContext);
		base.ClearContainerForItemOverride(container);
	}

	/// <inheritdoc/>
	protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey)
	{
		return new Button();
	}

	/// <inheritdoc/>
	protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey)
	{
		return NeedsContainer<Button>(item, out recycleKey);
	}

	/// <inheritdoc/>
	protected override AutomationPeer OnCreateAutomationPeer()
	{
		return new UserPromptButtonItemsControlAutomationPeer(this);
	}

	/// <inheritdoc/>
	protected override void PrepareContainerForItemOverride(Control container, object? item, int index)
	{
		PrepareUserPromptButton(container, item);
		base.PrepareContainerForItemOverride(container, item, index);
	}
}
